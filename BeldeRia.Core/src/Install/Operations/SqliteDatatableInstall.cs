/*
 * Install step that creates the SQLite tables. It splits a script resource at every ';' and
 * executes each piece in order inside one transaction on the context's provider. It reports
 * success or the collected error messages through an OperationResult instead of throwing.
 */
using System;
using System.Collections.Generic;

using BeldeRia.Core;

namespace BeldeRia.Core.Install.Operations
{
    public class SqliteDatatableInstall : IInstallOperation
    {
        #region IInstallOperation 成员

        public string Name
        {
            get { return CoreResource.install_sqlitedatatablecreate_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_sqlitedatatablecreate_intro; }
        }

        public object Data
        {
            get;
            set;
        }

        public OperationResult Execute(OperationContext context)
        {
            List<string> errors = new List<string>();
            try
            {
                // Clears parameters that earlier use of the shared command may have left, so they
                // are not sent with the script pieces.
                context.DbProvider.Command.Parameters.Clear();
                context.DbProvider.BeginTransaction();

                // Splitting on ';' means a semicolon inside a string literal in the script would
                // also cut a statement.
                string[] scripts = CoreResource.install_sqlitedatatablecreate_script.Split(new char[] { ';' });
                foreach (var script in scripts)
                {
                    context.DbProvider.Command.CommandText = script;
                    context.DbProvider.Command.ExecuteNonQuery();
                }

                context.DbProvider.Commit();
                // The connection is closed only after Commit succeeds; the catch path closes it
                // separately.
                context.DbProvider.Close();
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
                // A failure while closing is recorded too, so the result can carry two messages.
                try
                {
                    context.DbProvider.Close();
                }
                catch (Exception closeEx)
                {
                    errors.Add(closeEx.Message);
                }
            }

            // The result is successful only when no message was collected.
            return new OperationResult(errors.Count > 0 ? false : true, errors);
        }

        #endregion
    }
}
