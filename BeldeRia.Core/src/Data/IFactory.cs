/*
 * Declares one access point that exposes each data-access interface and the IDbHelper, and creates
 * IDbProvider objects. Callers get a provider from CreateDbProvider and pass it to those
 * interfaces' methods.
 */
namespace BeldeRia.Core.Data
{
    public interface IFactory
    {
        IDbHelper DbHelper { get; }
        IArchive Archive { get; }
        IBlog Blog { get; }
        ICategory Category { get; }
        IComment Comment { get; }
        IConfig Config { get; }
        IFile File { get; }
        IImage Image { get; }
        IImageType ImageType { get; }
        ILog Log { get; }
        IState State { get; }
        ITag Tag { get; }
        ITrack Track { get; }
        IUser User { get; }
        IUserInfo UserInfo { get; }
        IUserType UserType { get; }
        IVisiter Visiter { get; }
        IFriendLink FriendLink { get; }

        IDbProvider CreateDbProvider();
    }
}
