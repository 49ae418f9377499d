/*
 * A web service user model that adds profile data, kept in a separate lb_userinfo record, to the
 * base User fields. FillWithDbEntity copies an lb_user and its lb_userinfo into the properties.
 * ToEntity goes the other way: the base class builds the lb_user, and then a new lb_userinfo
 * filled from these properties is attached. The two methods mirror each other field for field.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.WebService.Entities
{
    [Serializable]
    public class FullUser : User
    {
        int infoID;
        string mail;
        string nickname;
        /// <summary>
        /// Copied as is to and from lb_userinfo.sex, and no range is enforced here.
        /// </summary>
        short sex;
        string face;
        string signature;
        DateTime regTime;
        string regIp;
        DateTime lastLoginTime;
        string lastLoginIp;

        public int InfoID
        {
            get { return infoID; }
            set { infoID = value; }
        }

        public string Mail
        {
            get { return mail; }
            set { mail = value; }
        }

        public string NickName
        {
            get { return nickname; }
            set { nickname = value; }
        }

        public short Sex
        {
            get { return sex; }
            set { sex = value; }
        }

        public string Face
        {
            get { return face; }
            set { face = value; }
        }

        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        public DateTime RegTime
        {
            get { return regTime; }
            set { regTime = value; }
        }

        public string RegIp
        {
            get { return regIp; }
            set { regIp = value; }
        }

        public DateTime LastLoginTime
        {
            get { return lastLoginTime; }
            set { lastLoginTime = value; }
        }

        public string LastLoginIp
        {
            get { return lastLoginIp; }
            set { lastLoginIp = value; }
        }

        /// <summary>
        /// The base fields are copied first, then every info field. Info is read without a null
        /// check, so a null info throws on its id after the base part has already been filled.
        /// </summary>
        public virtual void FillWithDbEntity(lb_user user,lb_userinfo info)
        {
            base.FillWithDbEntity(user);

            InfoID = info.id;
            Mail =info.mail;
            NickName = info.nickname;
            Sex = info.sex;
            Face = info.face;
            Signature = info.signature;
            RegTime = info.regtime;
            RegIp = info.regip;
            LastLoginIp = info.lastloginip;
            LastLoginTime = info.lastlogintime;
        }
        
        /// <summary>
        /// The userinfo set here is always a new object, which replaces anything base.ToEntity
        /// attached. For a FullUser filled by FillWithDbEntity, the result carries the same ten
        /// info values back.
        /// </summary>
        public override lb_user ToEntity()
        {
            lb_user result=base.ToEntity();
            result.userinfo = new lb_userinfo();
            result.userinfo.face = Face;
            result.userinfo.id = InfoID;
            result.userinfo.lastloginip = LastLoginIp;
            result.userinfo.lastlogintime = LastLoginTime;
            result.userinfo.mail = Mail;
            result.userinfo.nickname = NickName;
            result.userinfo.regip = RegIp;
            result.userinfo.regtime = RegTime;
            result.userinfo.sex = Sex;
            result.userinfo.signature = Signature;

            return result;
        }


    }
}
