namespace Milanix.Tunnel
{
    using System.Collections.Generic;
    using Milanix.Reader;

    /// <summary>
    /// 表示标签被隧道机读取或重新读取事件的事件数据。
    /// </summary>
    public class TunnelTagsReportedEventArgs
    {
        /// <summary>
        /// 获取或设置本次盘点到的标签集合。集合中的元素即为一个标签对象（每个对象中都有 EPC，而绝大部分标签中也包含了 TID）。
        /// </summary>
        public List<Tag> Tags { get; set; }
    }
}
