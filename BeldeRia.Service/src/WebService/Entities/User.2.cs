/*
 * Serializable web-service forms of a user. User mirrors the core lb_user columns, and FullUser
 * adds the profile fields held in lb_userinfo. Each type copies values in from the database
 * entities with FillWithDbEntity and back out to a new entity with ToEntity. When a field is
 * added, both directions must be updated together or it will be lost on a round trip.
 */
using System;

namespace BeldeRia.Service.WebService.Entities
{
    /// <summary>
    /// Transport form of the core user columns. Its constructor values describe a visitor who is
    /// not signed in.
    /// </summary>
    [Serializable]
    public class User
    {
        private int _ID;
        public int ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        private int _RoleID;
        public int RoleID
        {
            get { return this._RoleID; }
            set { this._RoleID = value; }
        }

        private string _Name;
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        private string _Password;
        public string Password
        {
            get { return this._Password; }
            set { this._Password = value; }
        }

        private int _PostNum;
        public int PostNum
        {
            get { return this._PostNum; }
            set { this._PostNum = value; }
        }

        /// <summary>
        /// Defaults are ID -1, group 1 (the group UserType.GetDefault returns), a fixed visitor
        /// display name, an empty password and zero posts.
        /// </summary>
        public User()
        {
            this.ID = -1;
            this.RoleID = 1;
            this.Name = "游客";
            this.Password = string.Empty;
            this.PostNum = 0;
        }

        /// <summary>
        /// Copies the five lb_user columns, with typeid becoming RoleID. The user argument must not
        /// be null, because its members are read directly.
        /// </summary>
        public virtual void FillWithDbEntity(BeldeRia.Entity.lb_user user)
        {
            this.ID = user.id;
            this.RoleID = user.typeid;
            this.Name = user.name;
            // The password is copied as stored, and Login compares that stored value against an
            // MD5 digest.
            this.Password = user.password;
            this.PostNum = user.postnum;
        }

        public virtual BeldeRia.Entity.lb_user ToEntity()
        {
            // Builds a new entity on every call. userinfo is left unset here, so only
            // FullUser.ToEntity produces the profile part.
            return new BeldeRia.Entity.lb_user
            {
                id = this.ID,
                name = this.Name,
                password = this.Password,
                postnum = this.PostNum,
                typeid = this.RoleID
            };
        }
    }

    /// <summary>
    /// 包含用户信息
    /// </summary>
    [Serializable]
    public class FullUser : User
    {
        /// <summary>
        /// Id of the lb_userinfo row, kept apart from the user ID so ToEntity can write it back.
        /// </summary>
        private int _InfoID;
        public int InfoID
        {
            get { return this._InfoID; }
            set { this._InfoID = value; }
        }

        private string _Mail;
        public string Mail
        {
            get { return this._Mail; }
            set { this._Mail = value; }
        }

        private string _NickName;
        public string NickName
        {
            get { return this._NickName; }
            set { this._NickName = value; }
        }

        private short _Sex;
        public short Sex
        {
            get { return this._Sex; }
            set { this._Sex = value; }
        }

        private string _Face;
        public string Face
        {
            get { return this._Face; }
            set { this._Face = value; }
        }

        private string _Signature;
        public string Signature
        {
            get { return this._Signature; }
            set { this._Signature = value; }
        }

        private DateTime _RegTime;
        public DateTime RegTime
        {
            get { return this._RegTime; }
            set { this._RegTime = value; }
        }

        private string _RegIp;
        public string RegIp
        {
            get { return this._RegIp; }
            set { this._RegIp = value; }
        }

        private DateTime _LastLoginTime;
        public DateTime LastLoginTime
        {
            get { return this._LastLoginTime; }
            set { this._LastLoginTime = value; }
        }

        private string _LastLoginIp;

        public string LastLoginIp
        {
            get { return this._LastLoginIp; }
            set { this._LastLoginIp = value; }
        }

        /// <summary>
        /// The profile is passed as its own argument rather than read from user.userinfo, so
        /// callers must supply both, and info must not be null. This is an overload, not an
        /// override, so calling FillWithDbEntity with only the user fills just the base columns.
        /// </summary>
        public virtual void FillWithDbEntity(BeldeRia.Entity.lb_user user, BeldeRia.Entity.lb_userinfo info)
        {
            base.FillWithDbEntity(user);
            this.InfoID = info.id;
            this.Mail = info.mail;
            this.NickName = info.nickname;
            this.Sex = info.sex;
            this.Face = info.face;
            this.Signature = info.signature;
            this.RegTime = info.regtime;
            this.RegIp = info.regip;
            this.LastLoginIp = info.lastloginip;
            this.LastLoginTime = info.lastlogintime;
        }

        public override BeldeRia.Entity.lb_user ToEntity()
        {
            BeldeRia.Entity.lb_user user = base.ToEntity();
            // base.ToEntity returns a fresh entity, so a new lb_userinfo is attached to it and
            // then filled from every profile field.
            user.userinfo = new BeldeRia.Entity.lb_userinfo();
            user.userinfo.face = this.Face;
            user.userinfo.id = this.InfoID;
            user.userinfo.lastloginip = this.LastLoginIp;
            user.userinfo.lastlogintime = this.LastLoginTime;
            user.userinfo.mail = this.Mail;
            user.userinfo.nickname = this.NickName;
            user.userinfo.regip = this.RegIp;
            user.userinfo.regtime = this.RegTime;
            user.userinfo.sex = this.Sex;
            user.userinfo.signature = this.Signature;

            return user;
        }
    }
}
