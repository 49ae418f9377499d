/*
 * Holds descriptive data for one skin: its path, name, designer, url, mail, publish date and
 * image, marked Serializable for .NET serialization.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Mvc
{
    using System.IO;
    using System.Xml.Serialization;
    [Serializable]
    public class SkinEntity
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Designer { get; set; }
        public string Url { get; set; }
        public string Mail { get; set; }
        public DateTime PublicDate { get; set; }
        public string Image { get; set; }
    }
}
