using System;

namespace TaldaZo.Entity
{
    /// <summary>
    /// 机器结账标记
    /// </summary>
    public class Dbz_CheckOut
    {
        public int id { get; set; }
        public string pcName { get; set; }
        public DateTime time { get; set; }
        public bool status { get; set; }
    }

    /// <summary>
    /// 机器与会员的关联
    /// </summary>
    public class Bq_MachineList
    {
        public int id { get; set; }
        public string pcName { get; set; }
        public string userId { get; set; }
    }

    /// <summary>
    /// 会员信息
    /// </summary>
    public class Bq_UserInfo
    {
        public int id { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
        public string levelName { get; set; }
        public int balanceAmount { get; set; }
        public int balanceFee { get; set; }
        public string birthday { get; set; }
        public int sex { get; set; }
    }
}
