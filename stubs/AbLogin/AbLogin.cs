// Stand-in for the maker's AbLogin sign-in library (not served by any registry): only the types the
// programs name. No sign-in service exists here, so nothing implements IAbLoginManager.
using System.Threading.Tasks;
using AbLogin.Enums;
using AbLogin.Model;

namespace AbLogin.Enums
{
    public enum ConnectionState
    {
        None
    }
}

namespace AbLogin.Model
{
    /// <summary>
    /// How the registration service would reach the sign-in service; every call passes none.
    /// </summary>
    public class AbLoginConfiguration
    {
    }

    public class SubscriptionData
    {
    }
}

namespace AbLogin.Interfaces
{
    public interface IAbLoginManager
    {
        ConnectionState CurrentConnectionState { get; }

        SubscriptionData GetSubscriptionData();

        Task LogoutAsync();
    }
}
