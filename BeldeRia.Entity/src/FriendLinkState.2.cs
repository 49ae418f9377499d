using System;
using System.Linq;
using System.Text;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 友情链接状态枚举
    /// </summary>
    [Flags]
    public enum FriendLinkState
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None = 0,

        /// <summary>
        /// 包含图片
        /// </summary>
        Image = 1,

        /// <summary>
        /// 首页显示
        /// </summary>
        Index = 2,

        /// <summary>
        /// 正常显示
        /// </summary>
        Show = 4,

        /// <summary>
        /// 无图片
        /// </summary>
        NoImage = 8,

        /// <summary>
        /// 首页不显示
        /// </summary>
        NoIndex = 16,

        /// <summary>
        /// 正常不显示
        /// </summary>
        NoShow = 32,

        /// <summary>
        /// 最大值
        /// </summary>
        MaxValue = int.MaxValue
    }

    /// <summary>
    /// 友情链接状态扩展
    /// </summary>
    public static class FriendLinkStateExtension
    {
        /// <summary>
        /// 判断状态是否符合
        /// </summary>
        /// <param name="state">状态</param>
        /// <param name="testState">测试状态</param>
        /// <returns>是否符合</returns>
        public static bool Test(this FriendLinkState state, FriendLinkState testState)
        {
            //
            // 状态符合
            //
            if ((state & testState) == testState)
            {
                return true;
            }

            //
            // 状态不符合
            //
            return false;
        }

        /// <summary>
        /// 创建where条件，当 innerWhere 有内容时候使用 and 连接，内部添加符合条件
        /// </summary>
        /// <param name="state">状态</param>
        /// <param name="innerWhere">内部where</param>
        /// <returns>sql server 语句</returns>
        public static string CreateSqlServerWhere(this FriendLinkState state, string innerWhere)
        {
            //
            // 无状态
            //
            if (state == FriendLinkState.None)
            {
                return innerWhere;
            }

            //
            // 声明条件
            //
            StringBuilder where = new StringBuilder(innerWhere);

            //
            // 图片
            //
            if (state.Test(FriendLinkState.Image))
            {
                where.Append(" and [isimg]=1");
            }

            //
            // 首页显示
            //
            if (state.Test(FriendLinkState.Index))
            {
                where.Append(" and [isindex]=1");
            }

            //
            // 正常显示
            //
            if (state.Test(FriendLinkState.Show))
            {
                where.Append(" and [isshow]=1");
            }

            //
            // 无图片
            //
            if (state.Test(FriendLinkState.NoImage))
            {
                where.Append(" and [isimg]=0");
            }

            //
            // 首页不显示
            //
            if (state.Test(FriendLinkState.NoIndex))
            {
                where.Append(" and [isindex]=0");
            }

            //
            // 正常不显示
            //
            if (state.Test(FriendLinkState.NoShow))
            {
                where.Append(" and [isshow]=0");
            }

            //
            // 返回条件
            //
            return where.ToString();
        }

        /// <summary>
        /// 创建 sqlserver where
        /// </summary>
        /// <param name="state">状态</param>
        /// <returns>sql server语句</returns>
        public static string CreateSqlServerWhere(this FriendLinkState state)
        {
            //
            // 返回
            //
            return state.CreateSqlServerWhere("1=1");
        }
    }
}
