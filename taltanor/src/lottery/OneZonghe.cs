/*
 * Holds one record as plain properties: an id, issue number and open number, then thirty string
 * fields, each named by one of the five first letters W, Q, B, S or G plus a suffix taken from a
 * pair.
 */
namespace taltanor.lottery
{
    public class OneZonghe
    {

        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        /// <summary>
        /// First group: suffix pair d and x, in the letter order W, Q, B, S, G.
        /// </summary>
        public string Wd { get; set; }
        public string Wx { get; set; }

        public string Qd { get; set; }
        public string Qx { get; set; }

        public string Bd { get; set; }
        public string Bx { get; set; }

        public string Sd { get; set; }
        public string Sx { get; set; }
         
        public string Gd { get; set; }
        public string Gx { get; set; }

        /// <summary>
        /// Second group: suffix pair j and o, in the same letter order.
        /// </summary>
        public string Wj { get; set; }
        public string Wo { get; set; }

        public string Qj { get; set; }
        public string Qo { get; set; }

        public string Bj { get; set; }
        public string Bo { get; set; }

        public string Sj { get; set; }
        public string So { get; set; }

        public string Gj { get; set; }
        public string Go { get; set; }

        /// <summary>
        /// Third group: suffix pair z and h, in the same letter order.
        /// </summary>
        public string Wz { get; set; }
        public string Wh { get; set; }

        public string Qz { get; set; }
        public string Qh { get; set; }

        public string Bz { get; set; }
        public string Bh { get; set; }

        public string Sz { get; set; }
        public string Sh { get; set; }

        public string Gz { get; set; }
        public string Gh { get; set; }
    }
}
