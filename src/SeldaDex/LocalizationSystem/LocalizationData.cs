using SeldaDex.Tools;
using System.Collections.Generic;

namespace SeldaDex.LocalizationSystem
{
    /// <summary>
    /// 每个独立的Localization层
    /// 包括一个Tag值和对应的内容
    /// </summary>
    public class LocalizationData
    {
        /// <summary>
        /// The content map starts empty, so a new layer finds no key until entries are added.
        /// </summary>
        public LocalizationData(string loc)
        {
            locTag = loc;
            locContent = new Dictionary<string, string>();
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string locTag;

        /// <summary>
        /// 对应的内容
        /// 采用标准的文本类配置
        /// 一个Key对应一段文字
        /// </summary>
        public Dictionary<string, string> locContent;

    }
}
