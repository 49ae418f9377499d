/*
 * Maps a role between lb_usertype database rows and a serializable object, keeping the permission
 * string Code and its parsed Authority in step. FillWithDbEntity loads a row and parses it, and
 * ToEntity writes one back.
 */
namespace BeldeRia.Service.WebService.Entities {
    using System;

    using BeldeRia.Entity;
    using BeldeRia.Service;
    using BeldeRia.Service.User;

    /// <summary>
    /// 角色管理类
    /// </summary>
     [Serializable]
    public class Role {
        public Int32 ID { get; set; }

        public String Name { get; set; }

        public String Intro { get; set; }

        public String Code { get; set; }

        /// <summary>
        /// 角色权限
        /// </summary>
        public Authority authority { get; set; }

        public Role() {

        }

        /// <summary>
        /// 通过现有的角色数据库实体来生成角色
        /// </summary>
        public virtual void FillWithDbEntity(lb_usertype type) {
            ID = type.id;
            Name = type.name;
            Intro = type.intro;
            Code = type.competence;

            authority = new Authority();
            // Parsed from the same competence value just stored in Code, so both forms agree after
            // loading.
            authority.Fill(type.competence);
        }

        public void ConvertCodeToAuthorty() {
            if (authority == null) {
                authority = new Authority();
            }

            // Reuses any existing authority object and calls Fill on it with the current Code.
            authority.Fill(Code);
        }

        public void ConvertAuthortyToCode() {
            if (authority == null) {
                // A missing authority throws here instead of overwriting Code with nothing.
                throw new ArgumentNullException("authortity");
            }

            Code = authority.ToCode();
        }

        public lb_usertype ToEntity() {
            lb_usertype type = new lb_usertype();

            type.id = this.ID;
            type.intro = this.Intro;
            type.name = this.Name;
            // Only Code is saved, so edits made to authority are lost unless ConvertAuthortyToCode
            // ran first.
            type.competence = this.Code;

            return type;
        }
    }
}
