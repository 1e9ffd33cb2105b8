/*
 * Plain account record holding credentials, the three fund amounts, state, registration time,
 * contact fields, RegSource and FenHong, with no validation in its setters.
 */
using System;

namespace taltanor.CP
{
    public class UserInfo
    {
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public string UserPayPwd { get; set; }
        public float Fund { get; set; }
        public float ActiveFund { get; set; }
        public float FrozenFund { get; set; }

        public myDataTypeDefi.DataState State { get; set; }
        public DateTime RegisterTime { get; set; }

        public string QQ { get; set; }
        public string Tel { get; set; }
        public string Email { get; set; }
        public string RegSource { get; set; }
        public float FenHong { get; set; }
    }
}
