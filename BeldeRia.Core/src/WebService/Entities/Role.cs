/*
 * Serializable role object that carries an lb_usertype across the web service. Code holds the
 * competence string, and authority holds its parsed form. The two are converted in either
 * direction on request.
 */
using System;
using BeldeRia.Core.Entities;
using BeldeRia.Core.User;

namespace BeldeRia.Core.WebService.Entities
{
    [Serializable]
    public class Role
    {
        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Intro
        {
            get;
            set;
        }

        public string Code
        {
            get;
            set;
        }

        public Authority authority
        {
            get;
            set;
        }

        public Role()
        {
        }

        /// <summary>
        /// Copies id, name and intro, and fills both Code and a new Authority from the same
        /// competence string.
        /// </summary>
        public virtual void FillWithDbEntity(lb_usertype type)
        {
            ID = type.id;
            Name = type.name;
            Intro = type.intro;
            Code = type.competence;
            authority = new Authority();
            authority.Fill(type.competence);
        }

        /// <summary>
        /// Creates an Authority if none exists, then fills it from Code.
        /// </summary>
        public void ConvertCodeToAuthorty()
        {
            if (authority == null)
            {
                authority = new Authority();
            }
            authority.Fill(Code);
        }

        public void ConvertAuthortyToCode()
        {
            if (authority == null)
            {
                // Converting requires an authority, set directly or by ConvertCodeToAuthorty or
                // FillWithDbEntity.
                throw new ArgumentNullException("authortity");
            }
            Code = authority.ToCode();
        }

        /// <summary>
        /// Copies Code, not authority, into competence; call ConvertAuthortyToCode first if
        /// authority was changed.
        /// </summary>
        public lb_usertype ToEntity()
        {
            return new lb_usertype()
            {
                id = ID,
                intro = Intro,
                name = Name,
                competence = Code
            };
        }
    }
}
