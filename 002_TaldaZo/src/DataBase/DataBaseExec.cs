using LiteDB;
using System;

namespace TaldaZo.DataBase
{
    /// <summary>
    /// 本地数据库（程序目录下 TaldaZo.db）
    /// </summary>
    public class DataBaseExec
    {
        private static readonly Lazy<LiteDatabase> db = new Lazy<LiteDatabase>(() =>
            new LiteDatabase("Filename=" + AppDomain.CurrentDomain.BaseDirectory + "TaldaZo.db;Connection=direct"));

        public static void StartAction<T>(string table, Action<ILiteCollection<T>> action)
        {
            action(db.Value.GetCollection<T>(table));
        }

        public static R StartFunc<T, R>(string table, Func<ILiteCollection<T>, R> func)
        {
            return func(db.Value.GetCollection<T>(table));
        }
    }
}
