/*
 * Abstract access point for configuration. An implementation is registered through
 * SetCurrentAppLinker and then reached through the static Current property. Subclasses supply the
 * config XML and may replace the group data engine.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace taltanor.CP.core
{
    public abstract class AppLinker
    {
        public static AppLinker  Current
        {
            get;
            set;
        }

        public static void   SetCurrentAppLinker(AppLinker linker)
        {
            // A second call throws, so Current keeps the first linker registered.
            if (Current!=null)
            {
                throw new Exception("SetCurrentAppLinker只能执行一次！");
            }

            Current = linker;
        }

        /// <summary>
        /// 获取程序config
        /// </summary>
        public abstract XElement GetAppConfig();

        /// <summary>
        /// 获取程序系统配置
        /// </summary>
        public abstract XElement GetNormConfig(int serviceState);
        
        /// <summary>
        /// Subclasses may override this to supply another engine; the default returns a new
        /// GroupDataEngineBase on each call.
        /// </summary>
        public virtual GroupDataEngineBase GetGroupDataEngine()
        {
            return new GroupDataEngineBase();
        }
    }
}
