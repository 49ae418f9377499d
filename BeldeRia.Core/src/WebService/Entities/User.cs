/*
 * Serializable user record for web service calls, copied field by field to and from the database
 * entity lb_user, with typeid carried as RoleID.
 */
using System;
using System.Linq;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.WebService.Entities
{
    /// <summary>
    /// 用户类
    /// </summary>
    [Serializable]
    public class User
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 角色编号
        /// </summary>
        public int RoleID { get; set; }
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 帖子数
        /// </summary>
        public int PostNum { get; set; }

        public User()
        {
            // The defaults describe an anonymous visitor: ID -1, role 1, a guest name, an empty
            // password and no posts.
            this.ID = -1;//索引-1用作匿名用户使用(这里匿名用户并不能点击日志喜爱)
            this.RoleID = 1;
            this.Name = "游客";
            this.Password = string.Empty;
            this.PostNum = 0;
        }
        /// <summary>
        /// Overwrites every field from the entity; a null entity throws.
        /// </summary>
        public virtual void  FillWithDbEntity(lb_user user)
        {
	        // Get the userID from the underlying entity
	        this.ID = user.id;
	        this.RoleID = user.typeid;
	        this.Name = user.name;
            this.Password = user.password;
            this.PostNum = user.postnum;
        }
        /// <summary>
        /// 转换为实体
        /// </summary>
        /// <returns></returns>
        public virtual lb_user ToEntity()
        {
            // Reverses FillWithDbEntity, so a round trip keeps all five fields.
            lb_user entity=new lb_user();
            entity.id=this.ID;
            entity.name=this.Name;
            entity.password=this.Password;
            entity.postnum=this.PostNum;
            entity.typeid = this.RoleID;
            return entity;
        }
    }
}
