/*
 * Holds install operations as a list and runs them in list order over a single shared
 * OperationContext, which is disposed when Run finishes or throws. ExecuteOperation fires before
 * and after each step. Current and Finished expose progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeldeRia.Core.Install
{
    public class InstallOperationCollection:List<IInstallOperation>
    {
        #region Event 成员

        /// <summary>
        /// Both OnRunning and OnRuned invoke this same handler. A handler therefore gets two calls
        /// per successful step and can tell them apart only by the Finished value in the arguments.
        /// </summary>
        public EventHandler<InstallRunningArgs> ExecuteOperation
        {
            get;
            set;
        }

        public IInstallOperation Current
        {
            get;
            protected set;
        }

        public int Finished
        {
            get;
            protected set;
        }

        public virtual void OnRunning(InstallRunningArgs e)
        {
            if (ExecuteOperation != null)
            {
                ExecuteOperation(this, e);
            }
        }

        public virtual void OnRuned(InstallRunningArgs e)
        {
            if (ExecuteOperation != null)
            {
                ExecuteOperation(this, e);
            }
        }

        #endregion

        #region Execute Operation
        public virtual void Run()
        {
            // Reset so a repeated Run counts from zero.
            Finished = 0;
            using (var context = new OperationContext())
            {
            foreach (var operation in this)
            {
                Current = operation;
                // With three operations, the calls pass the operation, 3, and Finished values 0,
                // 1, 1, 2, 2, 3 across the before/after pairs.
                OnRunning(new InstallRunningArgs(Current, this.Count, Finished));
                var result = operation.Execute(context);
                if (!result.Result)
                {
                    // The first failure stops the loop, so later operations never run. Finished
                    // keeps the number that succeeded, and Current points at the failed one.
                    throw new InstallException(result.Errors.ToErrorString(), Current);
                }
                else
                {
                    Finished++;
                    OnRuned(new InstallRunningArgs(Current, this.Count, Finished));
                }
            }
            }
        }
        #endregion
    }
}
