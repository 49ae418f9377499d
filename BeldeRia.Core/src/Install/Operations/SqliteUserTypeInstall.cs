/*
 * An install step that inserts each user type held in Data through the context's factory and
 * provider. It reports failure through collected messages instead of throwing.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using System.Xml.Serialization;

namespace BeldeRia.Core.Install.Operations
{
    /// <summary>
    /// 安装用户组
    /// </summary>
    public class SqliteUserTypeInstall : IInstallOperation
    {
        public string Name
        {
            get { return CoreResource.install_sqliteusertype_name; }
        }

        public string Intro
        {
            get
            {
                return CoreResource.install_sqliteusertype_intro;
            }
        }

        public object Data { get; set; }

        public OperationResult Execute(OperationContext context)
        {
            List<string> message = new List<string>();
            try
            {
                // When Data is not a collection of user types, the data-error message is recorded,
                // so the step is reported as failed.
                if (!(Data is ICollection<lb_usertype>))
                    message.Add(CoreResource.install_sqliteusertype_dataerror);

                ICollection<lb_usertype> users = Data as ICollection<lb_usertype>;
                foreach (lb_usertype model in users)
                {
                    context.DbFactory.UserType.Insert(context.DbProvider, model);
                }
            }
            catch (Exception ex)
            {
                message.Add(ex.Message);
            }
            // The step succeeds only when no message was collected. An exception from an insert,
            // for example on the second of three rows, ends the loop, leaves the earlier rows
            // inserted and adds its message.
            return new OperationResult(message.Count > 0 ? false : true, message);
        }
    }
}
