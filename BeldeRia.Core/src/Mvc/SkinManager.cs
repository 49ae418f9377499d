/*
 * Finds the installed skins by scanning the subfolders of a root directory for a skin.xml
 * descriptor and reading its fields into SkinEntity objects. The folder-scanning Get calls the
 * file-reading Get for each descriptor it finds, passing the folder name as the skin's path. Any
 * descriptor whose fields cannot be read is left out without an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 主题操作类
    /// </summary>
    public class SkinManager
    {
        #region 属性
        /// <summary>
        /// 主题根目录
        /// </summary>
        public string RootPath { get; set; }
        /// <summary>
        /// 虚拟相对路径
        /// </summary>
        public string VisualRootPath { get; set; }
        #endregion
        #region 初始化
        /// <summary>
        /// 初始化一个新的模板操作管理类
        /// </summary>
        public SkinManager() : this(String.Empty,string.Empty) { }
        /// <summary>
        /// 初始化一个新的模板操作管理类
        /// </summary>
        /// <param name="rootPath">根目录</param>
        /// <param name="visualRootPath">虚拟相对路径</param>
        public SkinManager(string rootPath,string visualRootPath)
        {
            this.RootPath = rootPath;
            this.VisualRootPath = visualRootPath;
        }
        #endregion
        #region 方法
        /// <summary>
        /// 获取可用模板集
        /// </summary>
        /// <returns>可用模板集</returns>
        public IList<SkinEntity> Get()
        {
            IList<SkinEntity> list = new List<SkinEntity>();//模板集合
            // A root folder that does not exist gives an empty list rather than an error.
            if (!Directory.Exists(this.RootPath)) return list;
            DirectoryInfo dir = new DirectoryInfo(this.RootPath);
            foreach (DirectoryInfo item in dir.GetDirectories())//扫描当前所有子目录
            {
                // A subfolder without skin.xml is skipped; e.g. RootPath/blue/skin.xml gives a
                // skin whose Path is "blue".
                if (System.IO.File.Exists(Text.AppendPath(Text.AppendPath(this.RootPath, item.Name), "skin.xml")))
                {
                    SkinEntity temp;
                    try
                    {
                        temp = Get(Text.AppendPath(Text.AppendPath(this.RootPath, item.Name), "skin.xml"),item.Name);
                    }
                    catch (XmlException)
                    {
                        temp = null;
                    }
                    if (temp != null)
                        list.Add(temp);
                }
            }

            return list;
        }
        /// <summary>
        /// 获取指定路径的模板
        /// </summary>
        /// <param name="path">xml模板文件的路径</param>
        /// <param name="vpath">xml模板文件的路径的站点虚拟相对路径</param>
        public SkinEntity Get(string path, string vpath)
        {
            //载入路径
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))//打开模板的XML文件
            {
                //载入XML文档
                XmlDocument xml = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities that the
                // descriptor refers to.
                xml.XmlResolver = null;
                // Load sits outside the try, so malformed XML throws to the caller; the folder
                // scan catches it and skips that folder.
                xml.Load(fs);
                //声明模板对象
                SkinEntity skinEntity = new SkinEntity();
                // A missing element makes SelectSingleNode return null, and a PublicDate that
                // cannot be parsed makes Convert throw; both end in the catch and return null.
                try
                {
                    //注入模板设计者
                    skinEntity.Designer = xml.SelectSingleNode("BeldeRiaSkin/Designer").InnerText;
                    skinEntity.Image = xml.SelectSingleNode("BeldeRiaSkin/Image").InnerText;
                    skinEntity.Mail = xml.SelectSingleNode("BeldeRiaSkin/Mail").InnerText;
                    skinEntity.Name = xml.SelectSingleNode("BeldeRiaSkin/Name").InnerText;
                    skinEntity.Path = vpath;
                    skinEntity.PublicDate = Convert.ToDateTime(xml.SelectSingleNode("BeldeRiaSkin/PublicDate").InnerText);
                    skinEntity.Url = xml.SelectSingleNode("BeldeRiaSkin/Url").InnerText;
                    return skinEntity;
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
