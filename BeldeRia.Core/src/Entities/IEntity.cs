namespace BeldeRia.Core.Entities
{
	/// <summary>
	/// 实体类接口
	/// </summary>
	public interface IEntity
	{
	}
}
