using System.Data;

namespace BeldeRia.Core.Data {

	/// <summary>
	/// 数据扩展
	/// </summary>
	public static class DataExtension {

		/// <summary>
		/// 向参数集合添加集合参数
		/// </summary>
		/// <param name="parameters">参数集合</param>
		/// <param name="paras">可变参数数组</param>
		public static void AddRange(this IDataParameterCollection parameters, params IDataParameter[] paras) {
			if (paras != null) {
				foreach (var para in paras) {
					parameters.Add(para);
				}
			}
		}
	}
}
