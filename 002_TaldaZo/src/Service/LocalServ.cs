/*
 * Keeps three small local record sets in LiteDB: per-machine check-out status, machine-to-user
 * links and user profiles. Every method passes a lambda and one of the collection-name fields to
 * DataBaseExec, and works inside that lambda through the handle it receives. Each save method does
 * an insert-or-update keyed on pcName or userId. Nothing else is shared between calls, so the
 * methods can be called in any order.
 */
using TaldaZo.DataBase;
using TaldaZo.Entity;
using LiteDB;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaldaZo.Service
{
    public class LocalServ
    {
        /// <summary>
        /// These names select the stored collections; changing one makes every method using it read
        /// and write a different collection.
        /// </summary>
        private static readonly string tb_dbz_checkout = "tb_dbz_checkout";
        private static readonly string tb_bq_machinelist = "tb_bq_machinelist";
        private static readonly string tb_bq_uerInfo = "tb_bq_uerInfo";

        //账户检出检入
        public static void dbz_save(string pcName, bool status)
        {
            DataBaseExec.StartAction<Dbz_CheckOut>(tb_dbz_checkout, (conn) =>
            {
                // pcName is the upsert key, so only the first record matching pcName is ever
                // created or changed.
                Dbz_CheckOut checkOut = conn.FindOne(x => x.pcName == pcName);
                if (checkOut == null)
                {
                    Dbz_CheckOut dbz_save = new Dbz_CheckOut
                    {
                        pcName = pcName,
                        time = DateTime.Now,
                        status = status
                    };
                    conn.Insert(dbz_save);
                }
                else
                {
                    // The existing record is updated in place, keeping its id, and its time is
                    // refreshed on every save even when the status is the same.
                    checkOut.time = DateTime.Now;
                    checkOut.status = status;
                    conn.Update(checkOut);
                }
            });
        }

        /// <summary>
        /// Only turns a true status into false, and returns whether it did. For example, a first
        /// call on a record with status true returns true, and a second call on the same id returns
        /// false.
        /// </summary>
        public static bool dbz_update(int id)
        {
            return DataBaseExec.StartFunc<Dbz_CheckOut, bool>(tb_dbz_checkout, (conn) =>
            {
                Dbz_CheckOut checkOut = conn.FindById(id);
                if (checkOut == null) return false;
                if (!checkOut.status) return false;
                checkOut.status = false;
                conn.Update(checkOut);
                return true;
            });
        }

        public static List<Dbz_CheckOut> dbz_query()
        {
            return DataBaseExec.StartFunc<Dbz_CheckOut, List<Dbz_CheckOut>>(tb_dbz_checkout, (conn) =>
            {
                // All records are loaded and then filtered in memory, so the list holds only those
                // whose status is true.
                return conn.FindAll().Where(x => x.status).ToList();
            });
        }

        //关联关系
        public static string bq_machine_query(string pcName)
        {
            return DataBaseExec.StartFunc<Bq_MachineList, string>(tb_bq_machinelist, (conn) =>
            {
                Bq_MachineList data = conn.FindOne(x => x.pcName == pcName);
                // A missing machine gives an empty string, so callers cannot tell it apart from a
                // stored empty userId.
                if (data == null) return "";
                return data.userId;
            });
        }

        public static void bq_machine_saveOrUpdate(string pcName, string userId)
        {
            DataBaseExec.StartAction<Bq_MachineList>(tb_bq_machinelist, (conn) =>
            {
                // Each pcName has one link, and a later save replaces its userId.
                Bq_MachineList data = conn.FindOne(x => x.pcName == pcName);
                if (data == null)
                {
                    Bq_MachineList machine = new Bq_MachineList
                    {
                        pcName = pcName,
                        userId = userId,
                    };
                    conn.Insert(machine);
                }
                else
                {
                    data.userId = userId;
                    conn.Update(data);
                }
            });
        }

        //用户信息
        public static void bq_user_saveOrUpdate(string userId, string userName, string userLevel, int userBalance, int userAward, string birthday, int sex)
        {
            // The parameters are stored under other field names: userLevel goes to levelName,
            // userBalance to balanceAmount and userAward to balanceFee.
            DataBaseExec.StartAction<Bq_UserInfo>(tb_bq_uerInfo, (conn) =>
            {
                var data = conn.FindOne(x => x.userId == userId);
                if (data == null)
                {
                    Bq_UserInfo user = new Bq_UserInfo
                    {
                        userId = userId,
                        userName = userName,
                        levelName = userLevel,
                        balanceAmount = userBalance,
                        balanceFee = userAward,
                        birthday = birthday,
                        sex = sex
                    };
                    conn.Insert(user);
                }
                else
                {
                    // On update every field is overwritten, including with null or zero, so
                    // partial updates are not possible.
                    data.userName = userName;
                    data.levelName = userLevel;
                    data.balanceAmount = userBalance;
                    data.balanceFee = userAward;
                    data.birthday = birthday;
                    data.sex = sex;
                    conn.Update(data);
                }
            });
        }

        public static int bq_activateSource(string userId)
        {
            // Gives 1 if a record with this userId is found in the user-info collection, otherwise
            // 0.
            return DataBaseExec.StartFunc<Bq_MachineList, int>(tb_bq_uerInfo, (conn) =>
            {
                var data = conn.FindOne(x => x.userId == userId);
                if (data == null) return 0;
                return 1;
            });
        }

        public static Bq_UserInfo bq_user_query(string userId)
        {
            return DataBaseExec.StartFunc<Bq_UserInfo, Bq_UserInfo>(tb_bq_uerInfo, (conn) =>
            {
                // Returns null when no user has this userId, so callers must check before using
                // the result.
                return conn.FindOne(x => x.userId == userId);
            });
        }
    }
}
