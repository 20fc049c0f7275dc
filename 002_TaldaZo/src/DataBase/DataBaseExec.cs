using LiteDB;
using System;

namespace TaldaZo.DataBase
{
    /// <summary>
    /// 本地数据库（程序目录下 TaldaZo.db），同一时刻只有一个线程访问
    /// </summary>
    public class DataBaseExec
    {
        private static readonly Lazy<LiteDatabase> db = new Lazy<LiteDatabase>(() =>
            new LiteDatabase("Filename=" + AppDomain.CurrentDomain.BaseDirectory + "TaldaZo.db;Connection=direct"));
        private static readonly object locker = new object();

        public static void StartAction<T>(string table, Action<ILiteCollection<T>> action)
        {
            lock (locker) action(db.Value.GetCollection<T>(table));
        }

        public static R StartFunc<T, R>(string table, Func<ILiteCollection<T>, R> func)
        {
            lock (locker) return func(db.Value.GetCollection<T>(table));
        }
    }
}
