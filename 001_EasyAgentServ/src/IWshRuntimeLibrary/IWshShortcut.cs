/*
 * Declares the COM interface of the Windows Script Host shortcut object, so .NET code can read and
 * set a shell link's properties and then write it with Save. ComImport with the Guid binds this
 * interface to the existing COM interface. TypeIdentifier lets this embedded copy count as the
 * same type as any interop type with that identity. Each DispId matches the member's dispatch id,
 * and strings are marshaled as BSTRs.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [TypeIdentifier]
    [DefaultMember("FullName")]
    public interface IWshShortcut
    {

        /// <summary>
        /// Read-only full path of the shortcut file; DefaultMember makes it the interface's default
        /// member.
        /// </summary>
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(1001)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1001)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1001)] set; }


        [DispId(1003)]
        string IconLocation { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1003)] set; }

        [DispId(1005)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1005)] set; }

        [DispId(1006)]
        int WindowStyle { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1006)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1006)] set; }

        [DispId(1007)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1007)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1007)] set; }

        /// <summary>
        /// Property changes stay in the COM object until Save writes them to the shortcut file.
        /// </summary>
        [DispId(2001)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();

    }
}
