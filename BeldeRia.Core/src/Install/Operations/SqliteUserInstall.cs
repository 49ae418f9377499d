/*
 * An installer step that inserts each user supplied in Data, together with its user info, through
 * the context's factory and provider, adding one to lb_state.usernum for each user. Any exception
 * ends the loop and becomes an error message. The result counts as successful only when no message
 * was collected.
 */
namespace BeldeRia.Core.Install.Operations
{
    using System;
    using System.Collections.Generic;

    using BeldeRia.Core.Entities;

    public class SqliteUserInstall : IInstallOperation
    {
        public string Name
        {
            get { return CoreResource.install_sqliteuser_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqliteuser_intro; }
        }

        public object Data
        {
            get;
            set;
        }

        public OperationResult Execute(OperationContext context)
        {
            List<string> emsg = new List<string>();

            try
            {
                if (!(this.Data is ICollection<lb_user>))
                {
                    emsg.Add(CoreResource.install_sqliteuser_dataerror);
                }

                ICollection<lb_user> users = this.Data as ICollection<lb_user>;
                foreach (lb_user user in users)
                {
                    context.DbFactory.User.Insert(context.DbProvider, user);

                    user.userinfo.userid = 1;
                    context.DbFactory.UserInfo.Insert(context.DbProvider, user.userinfo);

                    // State is read and written again for each user, so usernum rises by the
                    // number of users inserted before any failure.
                    lb_state state = context.DbFactory.State.Get(context.DbProvider);
                    state.usernum += 1;
                    context.DbFactory.State.Update(context.DbProvider, state);
                }
            }
            catch (Exception ex)
            {
                emsg.Add(ex.Message);
            }

            return new OperationResult(emsg.Count > 0 ? false : true, emsg);
        }
    }
}
