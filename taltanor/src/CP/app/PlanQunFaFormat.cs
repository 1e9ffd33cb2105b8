/*
 * Holds the user's options for formatting and sending lottery plans, reading and writing each one
 * in the current client's UserLotterySettings under a single node. Every property loads its value
 * on first read, caches it in a nullable or reference field, and on set updates the cache and
 * writes the value back as text. Nothing reloads a cached value, so later changes made to the
 * store by other code are not seen by an existing instance. WebSafeCode creates and saves a random
 * code when none is stored. PlanMapNamesData is parsed into a name dictionary, which
 * GetPlanMapNames caches and which the setter checks before anything is saved.
 */
using System;
using System.Collections.Generic;
using taltanor.CP.info;
using taltanor.Security;

namespace taltanor.CP.app
{
    /// <summary>
    /// Each instance keeps its own cache, so two instances can hold different values for the same
    /// key until each reads or writes it.
    /// </summary>
    public class PlanQunFaFormat
    {
        /// <summary>
        /// Every key below is saved under this node name, so renaming it would stop the class from
        /// finding values that were saved earlier.
        /// </summary>
        private const string SETTING_NODE_NAME = "PlanQunFaFormat";
        
        /// <summary>
        /// Null means the value has not been loaded yet, which is why the field is nullable rather
        /// than a plain bool.
        /// </summary>
        private bool? _autoQQSend ; 
        /// <summary>
        /// Defaults to false; the setting is read from the store only on the first get, and that
        /// call goes through CoreApp.Current.CurrentClient, so the client must exist by then.
        /// </summary>
        public bool AutoQQSend
        {
            get
            {
                if (_autoQQSend == null)
                {
                    // The store is asked only here, so a client switched after the first read
                    // keeps the cached value.
                    _autoQQSend = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("AutoQQSend", false, SETTING_NODE_NAME);
                }
                return (bool)_autoQQSend;
            }
            set
            {
                // If the value was never read, the cache is null and this comparison is false, so
                // a first set always writes to the store, even when it matches the saved value.
                if (_autoQQSend == value)
                {
                    return;
                }
                _autoQQSend = value;
                // The bool is saved through ToString, so the store holds the text "True" or
                // "False" and the typed GetAttributeValue must turn it back into a bool.
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("AutoQQSend", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private int? _planPublishType;
        /// <summary>
        /// Defaults to 0; the meaning of the numbers is not defined in this class.
        /// </summary>
        public int PlanPublishType
        {
            get
            {
                if (_planPublishType == null)
                {
                    // The type argument is written out here; the other int properties leave it to
                    // inference from the default value, which gives the same int type.
                    _planPublishType = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<int>("PlanPublishType", 0, SETTING_NODE_NAME);
                }
                return (int)_planPublishType;
            }
            set
            {
                if (_planPublishType == value)
                {
                    return;
                }
                _planPublishType = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PlanPublishType", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _planNick;
        /// <summary>
        /// Defaults to CoreApp.Current.AppBrand as it is at the first read.
        /// </summary>
        public string PlanNick
        {
            get
            {
                if (_planNick == null)
                {
                    _planNick = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("PlanNick", CoreApp.Current.AppBrand, SETTING_NODE_NAME);
                }
                return _planNick;
            }
            set
            {
                // Strings compare by content; setting null stores null in the cache, so the next
                // get reloads from the store.
                if (_planNick == value)
                {
                    return;
                }
                _planNick = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PlanNick", value, SETTING_NODE_NAME);
            }
        }

        private string _topTitle;
        public string TopTitle
        {
            get
            {
                if (_topTitle == null)
                {
                    // The default is the name of the current lottery at the moment of the first
                    // read, so a later change of lottery does not change the cached title.
                    _topTitle = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("TopTitle", CoreApp.Current.CurrentLotteryInfo.Name, SETTING_NODE_NAME);
                }
                return _topTitle;
            }
            set
            {
                if (_topTitle == value)
                {
                    return;
                }
                _topTitle = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("TopTitle", value, SETTING_NODE_NAME);
            }
        }

        private string _bottomTip;
        public string BottomTip
        {
            get
            {
                if (_bottomTip == null)
                {
                    // The fixed text is only the default; a saved BottomTip, once loaded, takes
                    // its place.
                    _bottomTip = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("BottomTip", "助赢软件提醒您：本软件仅做彩票数据分析及数理研究，否则后果自负！", SETTING_NODE_NAME);
                }
                return _bottomTip;
            }
            set
            {
                if (_bottomTip == value)
                {
                    return;
                }
                _bottomTip = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("BottomTip", value, SETTING_NODE_NAME);
            }
        }

        private int? _dataCount;
        /// <summary>
        /// Defaults to 5.
        /// </summary>
        public int DataCount
        {
            get
            {
                if (_dataCount == null)
                {
                    _dataCount = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<int>("DataCount", 5, SETTING_NODE_NAME);
                }
                return (int)_dataCount;
            }
            set
            {
                if (_dataCount == value)
                {
                    return;
                }
                _dataCount = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("DataCount", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _takeNewLotteryDataForHead;
        /// <summary>
        /// Kept apart from TakeNewLotteryData under its own key; defaults to false while
        /// TakeNewLotteryData defaults to true, and the class does not tie the two together.
        /// </summary>
        public bool TakeNewLotteryDataForHead
        {
            get
            {
                if (_takeNewLotteryDataForHead == null)
                {
                    _takeNewLotteryDataForHead = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("TakeNewLotteryDataForHead", false, SETTING_NODE_NAME);
                }
                return (bool)_takeNewLotteryDataForHead;
            }
            set
            {
                if (_takeNewLotteryDataForHead == value)
                {
                    return;
                }
                _takeNewLotteryDataForHead = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("TakeNewLotteryDataForHead", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _takeNewLotteryData;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool TakeNewLotteryData
        {
            get
            {
                if (_takeNewLotteryData == null)
                {
                    _takeNewLotteryData = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("TakeNewLotteryData", true, SETTING_NODE_NAME);
                }
                return (bool)_takeNewLotteryData;
            }
            set
            {
                if (_takeNewLotteryData == value)
                {
                    return;
                }
                _takeNewLotteryData = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("TakeNewLotteryData", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _showRightIndex;
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool ShowRightIndex
        {
            get
            {
                if (_showRightIndex == null)
                {
                    _showRightIndex = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("ShowRightIndex", false, SETTING_NODE_NAME);
                }
                return (bool)_showRightIndex;
            }
            set
            {
                if (_showRightIndex == value)
                {
                    return;
                }
                _showRightIndex = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("ShowRightIndex", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _showClycleData;
        /// <summary>
        /// The key is spelled exactly as the property name, so saved values are found only under
        /// "ShowClycleData".
        /// </summary>
        public bool ShowClycleData
        {
            get
            {
                if (_showClycleData == null)
                {
                    _showClycleData = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("ShowClycleData", false, SETTING_NODE_NAME);
                }
                return (bool)_showClycleData;
            }
            set
            {
                if (_showClycleData == value)
                {
                    return;
                }
                _showClycleData = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("ShowClycleData", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _removeError;
        /// <summary>
        /// Defaults to true, while RemoveAllError defaults to false; the class does not keep the
        /// two consistent, so both can be true at once.
        /// </summary>
        public bool RemoveError
        {
            get
            {
                if (_removeError == null)
                {
                    _removeError = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("RemoveError", true, SETTING_NODE_NAME);
                }
                return (bool)_removeError;
            }
            set
            {
                if (_removeError == value)
                {
                    return;
                }
                _removeError = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("RemoveError", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _removeAllError;
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool RemoveAllError
        {
            get
            {
                if (_removeAllError == null)
                {
                    _removeAllError = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("RemoveAllError", false, SETTING_NODE_NAME);
                }
                return (bool)_removeAllError;
            }
            set
            {
                if (_removeAllError == value)
                {
                    return;
                }
                _removeAllError = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("RemoveAllError", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _rightNick;
        /// <summary>
        /// Defaults to a single fixed character; ErrorNick and WaitNick below follow the same
        /// pattern with their own default text.
        /// </summary>
        public string RightNick
        {
            get
            {
                if (_rightNick == null)
                {
                    _rightNick = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("RightNick", "中", SETTING_NODE_NAME);
                }
                return _rightNick;
            }
            set
            {
                if (_rightNick == value)
                {
                    return;
                }
                _rightNick = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("RightNick", value, SETTING_NODE_NAME);
            }
        }

        private string _errorNick;
        /// <summary>
        /// Defaults to a single fixed character.
        /// </summary>
        public string ErrorNick
        {
            get
            {
                if (_errorNick == null)
                {
                    _errorNick = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("ErrorNick", "挂", SETTING_NODE_NAME);
                }
                return _errorNick;
            }
            set
            {
                if (_errorNick == value)
                {
                    return;
                }
                _errorNick = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("ErrorNick", value, SETTING_NODE_NAME);
            }
        }

        private string _waitNick;
        /// <summary>
        /// Defaults to a two-character fixed text.
        /// </summary>
        public string WaitNick
        {
            get
            {
                if (_waitNick == null)
                {
                    _waitNick = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("WaitNick", "等开", SETTING_NODE_NAME);
                }
                return _waitNick;
            }
            set
            {
                if (_waitNick == value)
                {
                    return;
                }
                _waitNick = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("WaitNick", value, SETTING_NODE_NAME);
            }
        }

        private string _splitString1;
        /// <summary>
        /// Defaults to "-". Unlike most setters, this one has no equality check, so every
        /// assignment writes to the store, even one with the current value.
        /// </summary>
        public string SplitString1
        {
            get
            {
                if (_splitString1 == null)
                {
                    _splitString1 = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("SplitString1", "-", SETTING_NODE_NAME);
                }
                return _splitString1;
            }
            set
            {
                _splitString1 = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("SplitString1", value, SETTING_NODE_NAME);
            }
        }

        private string _splitString2;
        /// <summary>
        /// Defaults to "-" and, like SplitString1, writes on every set with no equality check.
        /// </summary>
        public string SplitString2
        {
            get
            {
                if (_splitString2 == null)
                {
                    _splitString2 = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("SplitString2", "-", SETTING_NODE_NAME);
                }
                return _splitString2;
            }
            set
            {
                _splitString2 = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("SplitString2", value, SETTING_NODE_NAME);
            }
        }

        private int? _sendDelay;
        /// <summary>
        /// Defaults to 100, and SendFirstDelay defaults to 5; the unit of both is not set in this
        /// class.
        /// </summary>
        public int SendDelay
        {
            get
            {
                if (_sendDelay == null)
                {
                    _sendDelay = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("SendDelay", 100, SETTING_NODE_NAME);
                }
                return (int)_sendDelay;
            }
            set
            {
                if (_sendDelay == value)
                {
                    return;
                }
                _sendDelay = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("SendDelay", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private int? _sendFirstDelay;
        /// <summary>
        /// Defaults to 5.
        /// </summary>
        public int SendFirstDelay
        {
            get
            {
                if (_sendFirstDelay == null)
                {
                    _sendFirstDelay = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("SendFirstDelay", 5, SETTING_NODE_NAME);
                }
                return (int)_sendFirstDelay;
            }
            set
            {
                if (_sendFirstDelay == value)
                {
                    return;
                }
                _sendFirstDelay = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("SendFirstDelay", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _pictureSend;
        /// <summary>
        /// Defaults to false, and TextSend defaults to true; nothing here stops both being on or
        /// both being off.
        /// </summary>
        public bool PictureSend
        {
            get
            {
                if (_pictureSend == null)
                {
                    _pictureSend = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("PictureSend", false, SETTING_NODE_NAME);
                }
                return (bool)_pictureSend;
            }
            set
            {
                if (_pictureSend == value)
                {
                    return;
                }
                _pictureSend = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PictureSend", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _textSend;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool TextSend
        {
            get
            {
                if (_textSend == null)
                {
                    _textSend = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("TextSend", true  , SETTING_NODE_NAME);
                }
                return (bool)_textSend;
            }
            set
            {
                if (_textSend == value)
                {
                    return;
                }
                _textSend = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("TextSend", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private int? _pictureWidth;
        /// <summary>
        /// Defaults to 500.
        /// </summary>
        public int PictureWidth
        {
            get
            {
                if (_pictureWidth == null)
                {
                    _pictureWidth = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("PictureWidth", 500, SETTING_NODE_NAME);
                }
                return (int)_pictureWidth;
            }
            set
            {
                if (_pictureWidth == value)
                {
                    return;
                }
                _pictureWidth = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PictureWidth", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private int? _fontSize;
        /// <summary>
        /// Defaults to 9, separate from WebFontSize, which defaults to 16.
        /// </summary>
        public int FontSize
        {
            get
            {
                if (_fontSize == null)
                {
                    _fontSize = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("FontSize", 9, SETTING_NODE_NAME);
                }
                return (int)_fontSize;
            }
            set
            {
                if (_fontSize == value)
                {
                    return;
                }
                _fontSize = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("FontSize", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _fontColor;
        /// <summary>
        /// Stored as plain text, default "255,0,0", and never parsed or checked here, so a
        /// malformed value is passed on unchanged to whatever reads it.
        /// </summary>
        public string FontColor
        {
            get
            {
                if (_fontColor == null)
                {
                    _fontColor = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("FontColor", "255,0,0", SETTING_NODE_NAME);
                }
                return _fontColor;
            }
            set
            {
                if (_fontColor == value)
                {
                    return;
                }
                _fontColor = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("FontColor", value, SETTING_NODE_NAME);
            }
        }

        private string _bgColor;
        /// <summary>
        /// Same text form and the same default as FontColor.
        /// </summary>
        public string BgColor
        {
            get
            {
                if (_bgColor == null)
                {
                    _bgColor = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("BgColor", "255,0,0", SETTING_NODE_NAME);
                }
                return _bgColor;
            }
            set
            {
                if (_bgColor == value)
                {
                    return;
                }
                _bgColor = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("BgColor", value, SETTING_NODE_NAME);
            }
        }

        private bool? _autoWebSend ;
        /// <summary>
        /// Unlike the other bool settings, the default depends on the client's service level when
        /// the value is first read.
        /// </summary>
        public bool AutoWebSend
        {
            get
            {
                if (_autoWebSend == null)
                {
                    bool v= false ;
                    // Only a ServiceState at or above LotteryDataNetService.Vip4 turns the default
                    // on; any lower level leaves it false.
                    if( CoreApp.Current.CurrentClient.ServiceState>=LotteryDataNetService.Vip4 )
                    {
                        v = true ;
                    }
                    // The level check only chooses the default argument, so a value already saved
                    // under AutoWebSend is not replaced by it, and a later change of level does
                    // not affect a value that is already cached.
                    _autoWebSend = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("AutoWebSend", v, SETTING_NODE_NAME);
                }
                return (bool)_autoWebSend;
            }
            set
            {
                if (_autoWebSend == value)
                {
                    return;
                }
                _autoWebSend = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("AutoWebSend", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _webSafeCode;
        /// <summary>
        /// Never returns an empty string: a missing or empty saved code is replaced by a new random
        /// one.
        /// </summary>
        public string WebSafeCode
        {
            get
            {
                if (_webSafeCode == null)
                {
                    _webSafeCode = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("WebSafeCode", "", SETTING_NODE_NAME);
                }
                // This check runs on every get, not only on the first load, so after setting ""
                // the next read creates and saves a fresh code.
                if (_webSafeCode == "")
                {
                    // The code is six characters long; the characters it may contain are decided
                    // by Cryptography.GetRandomCode.
                    _webSafeCode = Cryptography.GetRandomCode(6) ;
                    // The new code is saved at once, so later reads, including ones after a
                    // restart, return the same code instead of making another.
                    CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("WebSafeCode", _webSafeCode, SETTING_NODE_NAME);
                }
                return _webSafeCode;
            }
            set
            {
                if (_webSafeCode == value)
                {
                    return;
                }
                _webSafeCode = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("WebSafeCode", value, SETTING_NODE_NAME);
            }
        }
        private bool? _attachWebUrl;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool AttachWebUrl
        {
            get
            {
                if (_attachWebUrl == null)
                {
                    _attachWebUrl = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("AttachWebUrl", true, SETTING_NODE_NAME);
                }
                return (bool)_attachWebUrl;
            }
            set
            {
                if (_attachWebUrl == value)
                {
                    return;
                }
                _attachWebUrl = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("AttachWebUrl", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private int? _webFontSize;
        /// <summary>
        /// Defaults to 16.
        /// </summary>
        public int WebFontSize
        {
            get
            {
                if (_webFontSize == null)
                {
                    _webFontSize = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("WebFontSize", 16, SETTING_NODE_NAME);
                }
                return (int)_webFontSize;
            }
            set
            {
                if (_webFontSize == value)
                {
                    return;
                }
                _webFontSize = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("WebFontSize", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _webFontColor;
        /// <summary>
        /// Stored as text with the default "2,110,175", in the same unparsed form as FontColor.
        /// </summary>
        public string WebFontColor
        {
            get
            {
                if (_webFontColor == null)
                {
                    _webFontColor = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("WebFontColor", "2,110,175", SETTING_NODE_NAME);
                }
                return _webFontColor;
            }
            set
            {
                if (_webFontColor == value)
                {
                    return;
                }
                _webFontColor = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("WebFontColor", value, SETTING_NODE_NAME);
            }
        }


        private bool? _autoExportPlan;
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool AutoExportPlan
        {
            get
            {
                if (_autoExportPlan == null)
                {
                    _autoExportPlan = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("AutoExportPlan", false, SETTING_NODE_NAME);
                }
                return (bool)_autoExportPlan;
            }
            set
            {
                if (_autoExportPlan == value)
                {
                    return;
                }
                _autoExportPlan = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("AutoExportPlan", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private bool? _markTime;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool MarkTime
        {
            get
            {
                if (_markTime == null)
                {
                    _markTime = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("MarkTime", true, SETTING_NODE_NAME);
                }
                return (bool)_markTime;
            }
            set
            {
                if (_markTime == value)
                {
                    return;
                }
                _markTime = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("MarkTime", value.ToString(), SETTING_NODE_NAME);
            }
        }

        private string _exportPlanPath;
        /// <summary>
        /// Defaults to ""; no check is made here that the path exists.
        /// </summary>
        public string ExportPlanPath
        {
            get
            {
                if (_exportPlanPath == null)
                {
                    _exportPlanPath = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("ExportPlanPath", "", SETTING_NODE_NAME);
                }
                return _exportPlanPath;
            }
            set
            {
                if (_exportPlanPath == value)
                {
                    return;
                }
                _exportPlanPath = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("ExportPlanPath", value , SETTING_NODE_NAME);
            }
        }
        private string _planMapNamesData;
        /// <summary>
        /// Raw text of the name map in the form "key,value;key,value". The setter keeps this text
        /// and the parsed dictionary in step.
        /// </summary>
        public string PlanMapNamesData
        {
            get
            {
                if (_planMapNamesData == null)
                {
                    _planMapNamesData = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue("PlanMapNamesData", "", SETTING_NODE_NAME);
                }
                return _planMapNamesData;
            }
            set
            {
                if (_planMapNamesData == value)
                {
                    return;
                }
                // The new text is parsed before anything changes, so text that cannot be parsed
                // never reaches the cache or the store.
                Dictionary<string, string> n = ResetPlanMapNames(value);
                // A failed parse is ignored without an error; the property keeps its old text and
                // the caller is not told.
                if( n == null )
                {
                    return ;
                }
                _planMapNamesData = value;
                // The dictionary from the check is kept, so GetPlanMapNames does not parse the
                // same text again.
                _planMapNames = n;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PlanMapNamesData", value, SETTING_NODE_NAME);
            }
        }
        /// <summary>
        /// Parses the map text into a new dictionary and returns it, or returns null if any entry
        /// fails. It does not set the field; callers decide whether to keep the result.
        /// </summary>
        private Dictionary<string, string> ResetPlanMapNames(string data)
        {
            // This local has the same name as the field below and hides it, so assignments in this
            // method touch only the new dictionary.
            Dictionary<string, string> _planMapNames = new Dictionary<string, string>();
            try
            {
                // Null, empty or whitespace-only text skips the loop and gives an empty
                // dictionary, not null.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    // Example: "a,x;;b,y" splits into "a,x" and "b,y", because RemoveEmptyEntries
                    // drops the empty piece between the semicolons, and the result maps a to x and
                    // b to y.
                    foreach (string planmapdata in data.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Empty pieces are dropped here too, so "a,,x" gives a and x; pieces after
                        // the second one, as in "a,x,z", are ignored.
                        string[] planmaps = planmapdata.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // An entry with one part, such as "a", fails on planmaps[1], an entry of
                        // only commas fails on planmaps[0], and a repeated key makes Add throw;
                        // each case ends in the catch below.
                        _planMapNames.Add(planmaps[0], planmaps[1]);
                    }
                }
            }
            catch
            {
                // Any exception throws away the whole map, so one bad entry means no entries are
                // returned.
                return null;
            }
            return _planMapNames;
        }

        /// <summary>
        /// Null until GetPlanMapNames or the PlanMapNamesData setter fills it.
        /// </summary>
        private Dictionary<string, string> _planMapNames;
        /// <summary>
        /// Returns the cached dictionary, parsing the saved text the first time. The same instance
        /// is returned on each call until the setter replaces it, and changes made to it by callers
        /// are not written back to the store.
        /// </summary>
        public Dictionary<string, string> GetPlanMapNames()
        {
            if( _planMapNames == null )
            {
                // Reading PlanMapNamesData here also loads and caches the saved text if it has not
                // been read yet.
                Dictionary<string, string> d = ResetPlanMapNames(PlanMapNamesData);
                if (d == null)
                {
                    // Saved text that cannot be parsed is reset: setting "" differs from the bad
                    // text, parses to an empty dictionary, and the setter stores both that
                    // dictionary and "", so the method returns an empty map and the bad text is
                    // replaced in the store.
                    PlanMapNamesData = "";
                }
                else
                {
                    // A successful parse is cached only here, so later calls skip parsing.
                    _planMapNames = d;
                }
            }
            // After the reset path this is the empty dictionary that the setter stored, not null.
            return _planMapNames;
        }
    }
}
