/*
 * Static tag service over Factory.Tag. Lookups and pages pass straight through, and Add, Reduce
 * and Edit keep each tag's num as a count of current uses. Add creates a tag at 1 or increments
 * it, and Reduce decrements it and deletes it at zero or below. Edit compares old and new tag
 * arrays and calls Add for names only in the new array and Reduce for names only in the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using static BeldeRia.Core.Data.ProviderManager;
using BeldeRia.Core.Service;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Service
{
    public static class Tag
    {
        public static Int32 Count(IDbProvider provider)
        {
            return Factory.Tag.Count(provider);
        }

        public static lb_tag Get(IDbProvider provder, Int32 id)
        {
            return Factory.Tag.Get(provder, id);
        }

        public static lb_tag Get(IDbProvider provider, String tagName)
        {
            return Factory.Tag.Get(provider, tagName);
        }

        public static IList<lb_tag> GetOrderByHot(IDbProvider provider, Int32 pageSize, Int32 currentPage)
        {
            return Factory.Tag.GetOrderByHot(provider, pageSize, currentPage);
        }

        public static IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return Factory.Tag.Get(provider, pageSize, currentPage);
        }

        public static IList<lb_tag> GetSome(IDbProvider provider, string tags)
        {
            IList<lb_tag> list = new List<lb_tag>();

            // "a,,b" splits into "a", "", "b"; the empty piece is skipped, so two lookups run.
            string[] stags = tags.Split(new char[] { ',' });
            foreach (string s in stags)
            {
                if (s.Length > 0)
                {
                    // Each lookup result is added as returned, without filtering.
                    list.Add(Factory.Tag.Get(provider, s));
                }
            }
            return list;

        }

        #region Tag - Services

        internal static void Add(IDbProvider provider, string name, string intro)
        {
            lb_tag tag = Get(provider,name);
            if (tag == null)
            {
                tag = new lb_tag();
                // A new tag gets its name as given and starts with one use.
                tag.name = name;
                tag.intro = intro;
                tag.num = 1;
                Factory.Tag.Insert(provider, tag);
            }
            else
            {
                tag.num++; ;
                Factory.Tag.Update(provider, tag);
            }
        }

        internal static void Reduce(IDbProvider provider, String name)
        {
            // Names with no stored tag are ignored.
            lb_tag tag = Get(provider, name);
            if (tag != null)
            {
                tag.num--;
                // Reaching zero or below removes the row instead of keeping a zero count.
                if (tag.num <= 0)
                {
                    Factory.Tag.Delete(provider, tag.id);
                }
                else
                {
                    Factory.Tag.Update(provider, tag);
                }
            }
        }

        internal static void Edit(IDbProvider provider, string[] oldTags, string[] newTags)
        {
            // Names are compared with ==, which is case-sensitive, so "Net" and "net" count as
            // different tags.
            var addList = newTags.Where(t =>
            {
                foreach (string tt in oldTags)
                {
                    if (tt == t)
                    {
                        return false;
                    }
                }
                return true;
            });

            var removeList = oldTags.Where(t =>
            {
                foreach (string tt in newTags)
                {
                    if (tt == t)
                    {
                        return false;
                    }
                }
                return true;
            });

            // For old {a, b} and new {b, c}, this adds c and reduces a, leaving b unchanged. A
            // name repeated in newTags is added once per occurrence.
            foreach (string add in addList)
            {
                // The name is also passed as the intro, so a tag created here has intro equal to
                // its name.
                Add(provider, add, add);
            }

            foreach (string remove in removeList)
            {
                Reduce(provider, remove);
            }
        }

        #endregion
    }
}
