/*
 * A plain data record: a long ID, a start and an end issue number as longs, and two string fields.
 * Nothing checks that StartSEQ is not above EndSEQ.
 */
namespace taltanor.lottery
{
    public class TencentDs
    {
        /**
        *  id
        **/
        public long ID { get; set; }

        /**
        * 开始期号
        **/
        public long StartSEQ { get; set; }

        /**
        * 结束期号
        **/
        public long EndSEQ { get; set; }

        /**
        * 在线
        **/
        public string Online { get; set; }

        /**
        * 单双
        **/
        public string Danshuang { get; set; }

    }
}
