/*
 * Loads configuration XML from resources embedded in the taltanor assembly, choosing the file by
 * the lottery type derived from Public.cName. GetAppConfig merges that type's AppConfig file with
 * BrandConfig.xml under one Config root. GetNormConfig returns the matching NormConfig file as
 * loaded.
 */
using taltanor.lottery;
using System;
using System.Xml.Linq;
using System.Windows;
using taltanor.DataEngine;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    public class ApplicationLinker : AppLinker
    {
        public static string enumType { get; set; }

        /// <summary>
        /// 获取程序config
        /// </summary>
        public override XElement GetAppConfig()
        {
            // When Utils.GetLotteryType maps Public.cName to a known type, the file name uses the
            // enum name; otherwise it uses cName itself, so a type X gives AppConfig_X.xml.
            LotteryType type = Utils.GetLotteryType(Public.cName);
            XElement config = null;
            if (type != LotteryType.UNKNOW)
            {
                config = XElement.Load(Application.GetResourceStream(new Uri("/taltanor;Component/CP/app/Configs/AppConfig_" + type.ToString() + ".xml", UriKind.Relative)).Stream);
            }
            else
            {
                config=  XElement.Load(Application.GetResourceStream(new Uri("/taltanor;Component/CP/app/Configs/AppConfig_" + Public.cName + ".xml", UriKind.Relative)).Stream);
            }

            XElement brandConfig = XElement.Load(Application.GetResourceStream(
                                                   new Uri(
                                                       "/taltanor;Component/CP/app/Configs/BrandConfig.xml",
                                                       UriKind.RelativeOrAbsolute)).Stream);
            // Only the children of each root are copied, app config first and brand config after,
            // so the result is one flat Config element holding both sets of settings.
            XElement result = new XElement("Config");
            result.Add(config.Elements());

           result.Add(brandConfig.Elements());

           return result;
        }

        /// <summary>
        /// 获取程序系统配置
        /// </summary>
        public override XElement GetNormConfig(int serviceState)
        {
            // Chooses the file the same way as GetAppConfig, with the NormConfig_ prefix.
            LotteryType type = Utils.GetLotteryType(Public.cName);
            if (type != LotteryType.UNKNOW)
            {

                return XElement.Load(Application.GetResourceStream(new Uri("/taltanor;Component/CP/app/Configs/NormConfig_" + type.ToString()+ ".xml", UriKind.Relative)).Stream);
            }
            return XElement.Load(Application.GetResourceStream(new Uri("/taltanor;Component/CP/app/Configs/NormConfig_" + Public.cName + ".xml", UriKind.Relative)).Stream);
        }
    }
}
