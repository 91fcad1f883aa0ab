using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MELVOLIN.Assistor.Lite.Mac
{
    /// <summary>
    /// 软件当前信息。
    /// </summary>
    [DataContract]
    public class ProductInformation
    {
        /// <summary>
        /// 获取或者设置产品编号。
        /// </summary>
        [DataMember(Name = "product_id")]
        public Int32 ProductId { get; set; }

        /// <summary>
        /// 获取或者设置产品别名编号。
        /// </summary>
        [DataMember(Name = "product_alias_id")]
        public Int32 ProductAliasId { get; set; }

        /// <summary>
        /// 获取或者设置产品名称。
        /// </summary>
        [DataMember(Name = "product_name")]
		public String ProductName { get; set; }

        /// <summary>
        /// 获取或者设置产品别名名称。
        /// </summary>
        [DataMember(Name = "product_alias_name")]
		public String ProductAliasName { get; set; }

        /// <summary>
        /// 获取或者设置产品地址。
        /// </summary>
        [DataMember(Name = "product_url")]
		public String ProductUrl { get; set; }

		/// <summary>
        /// 获取或者设置产品别名地址。
        /// </summary>
        [DataMember(Name = "product_alias_url")]
		public String ProductAliasUrl { get; set; }

		/// <summary>
        /// 获取或者设置产品最新版本。
        /// </summary>
        [DataMember(Name = "lastest_version")]
		public String LastestVersion { get; set; }
	}
}
