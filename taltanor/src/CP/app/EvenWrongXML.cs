/*
 * Keeps one numeric setting in an XML file in the data folder under the application startup path.
 * The constructor loads the file if it exists, RevenWrong reads the value with 5 as the default,
 * and WreiRw writes it back, creating the element or the whole document when missing. Both methods
 * share the in-memory document, so a written value is visible to later reads on the same instance.
 */
using System;
using System.Xml.Linq;
using System.Windows.Forms;
using System.IO;

namespace taltanor.CP.app
{
    public class EvenWrongXML
    {
        private XDocument xdoc;

        public EvenWrongXML()
        {
            // When the file is absent xdoc stays null; a file that exists but is not valid XML
            // makes XDocument.Load throw out of the constructor.
            if (File.Exists(Application.StartupPath + "\\data\\" + "Demo_EcenW.xml"))
                xdoc = XDocument.Load(Application.StartupPath + "\\data\\" + "Demo_EcenW.xml");

        }

        public double RevenWrong()
        {
            if (xdoc == null)
                return 5;

            // Expects root/revenW/RevenWn carrying a RevenWn attribute; if revenW exists but the
            // inner element or attribute is missing, the lookup throws NullReferenceException.
            // Parsing uses the current culture.
            XElement xe = xdoc.Root.Element("revenW");
            if (xe != null)
            {
                XElement el = xe.Element("RevenWn");
                return Convert.ToDouble(el.Attribute("RevenWn").Value);
            }
            else
                return 5;
        }

   

        /// <summary>
        /// 设置偶错额
        /// </summary>
        public bool WreiRw(double inc)
        {
            if (xdoc != null)
            {
                XElement xeRoot = xdoc.Root;
                XElement xe = xeRoot.Element("revenW");
                if (xe != null)
                {
                    try
                    {
                        XElement el = xe.Element("RevenWn");
                        // Writes in the current culture's number format, the same culture
                        // RevenWrong parses with.
                        el.Attribute("RevenWn").Value = inc.ToString();
                        xdoc.Save(Application.StartupPath + "\\data\\" + "Demo_EcenW.xml");
                        return true;
                    }
                    catch (Exception ee)
                    {
                        System.Windows.MessageBox.Show(ee.Message);
                        return false;
                    }
                }
                else//添加
                {
                    try
                    {
                        // The element is added in memory before saving, so it stays in xdoc even
                        // if Save fails.
                        xeRoot.Add(new XElement("revenW",
                            new XElement("RevenWn", new XAttribute("RevenWn", inc.ToString()))
                            ));
                        xdoc.Save(Application.StartupPath + "\\data\\" + "Demo_EcenW.xml");
                        return true;
                    }
                    catch (Exception ee)
                    {
                        System.Windows.MessageBox.Show(ee.Message);
                        return false;
                    }
                }
            }
            else
            {
                try
                {
                    // With no loaded file a new document with root school is built and assigned
                    // before saving; a failed save returns false without a message yet leaves the
                    // value readable through RevenWrong.
                    xdoc = new XDocument();
                    XElement xroot = new XElement("school");
                    XElement xe = new XElement("revenW", new XElement("RevenWn", new XAttribute("RevenWn", inc.ToString())));
                    xroot.Add(xe);
                    xdoc.Add(xroot);
                    xdoc.Save(Application.StartupPath + "\\data\\" + "Demo_EcenW.xml");
                    return true;
                }
                catch
                { return false; }
            }
        }
    }
}
