namespace BeldeRia.Core.Install {
	/// <summary>
	/// 安装进度参数
	/// </summary>
	public sealed class InstallRunningArgs : System.EventArgs {
		/// <summary>
		/// 当前的操作
		/// </summary>
		public IInstallOperation Current { get; private set; }
		/// <summary>
		/// 总数
		/// </summary>
		public int Count { get; private set; }
		/// <summary>
		/// 已完成数
		/// </summary>
		public int Finished { get; private set; }
		/// <summary>
		/// 创建参数
		/// </summary>
		public InstallRunningArgs(IInstallOperation current, int count, int finished) {
			this.Current = current;
			this.Count = count;
			this.Finished = finished;
		}
	}
}
