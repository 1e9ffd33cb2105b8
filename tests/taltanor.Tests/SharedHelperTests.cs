/*
 * xUnit tests that the Base64 and URL-safe Base64 string extensions invert each other, and that
 * LoginFormInfo reads back its own XML.
 */
using System.Xml.Linq;
using myDataTypeDefi;
using Xunit;

namespace taltanor.Tests
{
    public class SharedHelperTests
    {
        [Fact]
        public void Base64TextComesBackAsWritten()
        {
            // Mixes non-ASCII characters, digits, commas and a space, so the round trip covers
            // more than plain ASCII letters.
            string text = "云端计划 01,02,03";
            Assert.Equal(text, text.GetBase64String().GetBase64StringSource());
            Assert.Equal(text, text.GetUrlBase64String().GetUrlBase64StringSource());
        }

        [Fact]
        public void LoginFormInfoSurvivesXmlRoundTrip()
        {
            var info = new LoginFormInfo { UserName = "u1", Password = "p", SessionID = "s", SessionCode = "c", RemeberPassword = true, AutoLogin = false, Remark = "" };
            var back = new LoginFormInfo();
            // Serializing to text and parsing again checks the written XML text, not just the
            // in-memory element.
            back.LoadXml(XElement.Parse(info.ToXml().ToString()));
            Assert.Equal("u1", back.UserName);
            Assert.True(back.RemeberPassword);
            Assert.False(back.AutoLogin);
        }
    }
}
