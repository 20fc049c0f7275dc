/*
 * Marker attribute with no members, usable on classes and structs.
 */
using System;

namespace TouchSocket.Core
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    internal class GeneratorPackageAttribute : Attribute
    {
    }
}
