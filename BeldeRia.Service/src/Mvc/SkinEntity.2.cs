namespace BeldeRia.Service.Mvc {
    using System;

    [Serializable]
    public class SkinEntity {
        /// <summary>
        /// 皮肤路径
        /// </summary>
        public String Path { get; set; }

        /// <summary>
        /// 皮肤名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 设计者名称
        /// </summary>
        public String Designer { get; set; }

        /// <summary>
        /// 皮肤URL,可能是设计者的BLOG
        /// </summary>
        public String Url { get; set; }

        /// <summary>
        /// 设计者邮箱
        /// </summary>
        public String Mail { get; set; }

        /// <summary>
        /// 皮肤创建日期
        /// </summary>
        public DateTime PublicDate { get; set; }

        /// <summary>
        /// 皮肤图片
        /// </summary>
        public String Image { get; set; }
    }
}
