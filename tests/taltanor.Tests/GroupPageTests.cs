/*
 * For each lottery type, checks that every norm in the 匹配系列 group of a fresh norm manager
 * compiles, and that combination norms take positions as arguments. The argument list is cut from
 * the text between the first opening parenthesis and the last character, then split on commas.
 */
using System.Linq;
using taltanor.CP.app;
using taltanor.CP.core;
using Xunit;

namespace taltanor.Tests
{
    public class GroupPageTests
    {
        /// <summary>
        /// 匹配条件页的模板指标（匹配系列）都能计算；复式、拼接条件取指标参数为位置，在(相加(在(位置,号码)...),个数) 也能计算
        /// </summary>
        [Theory]
        [InlineData("TALTANOR")]
        [InlineData("PK10")]
        [InlineData("P11X5")]
        [InlineData("K3")]
        public void MatchTemplateNormsCompile(string type)
        {
            var nm = EngineTests.NewManager(type);
            var norms = nm.GetDataNormList().Where(x => x.Group == "匹配系列").ToList();
            // The 复式 editor reads one character a number, so 11选5 (numbers to 11) gets none.
            Assert.Equal(type != "P11X5", norms.Any(x => x.Name.Contains("复式匹配")));
            Assert.Contains(norms, x => x.Name.Contains("跨度匹配"));
            foreach (var norm in norms)
            {
                Assert.Equal(ResultCode.计算出指标, nm.CheckNormCode(norm.Expression).Result);
                // For example, f(p0,p1,p2) yields p0, p1 and p2; this needs the expression to end
                // with its closing parenthesis and to have no commas nested inside an argument.
                string[] positions = norm.Expression.Substring(norm.Expression.IndexOf("(") + 1, norm.Expression.Length - norm.Expression.IndexOf("(") - 2).Split(',');
                if (norm.Name.Contains("复式匹配") || norm.Name.Contains("拼接"))
                {
                    // There are MaxValue+1 positions, so MaxValue 4 means five. The built code
                    // wraps each position as 在(p,1,2), adds them up and tests the sum against the
                    // count.
                    Assert.Equal(norm.MaxValue + 1, positions.Length);
                    string code = "在(相加(" + string.Join(",", positions.Select(p => "在(" + p + ",1,2)")) + ")," + positions.Length + ")";
                    Assert.Equal(ResultCode.计算出指标, nm.CheckNormCode(code).Result);
                }
            }
        }
    }
}
