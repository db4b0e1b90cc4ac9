/*
 * Defines the shared session-state contract: operator tier, tier-panel visibilities, login flags,
 * domain and language, all readable and writable.
 */
using System.Windows;

namespace CurrentUser
{
	public interface ICurrentUser
	{
		string OperatorName { get; set; }
		string Tier { get; set; }
		Visibility ShowTier2 { get; set; }
		Visibility ShowTier2Collapsed { get; set; }
		Visibility ShowTier3 { get; set; }
		bool Tier2AlreadyLogged { get; set; }
		bool Tier3AlreadyLogged { get; set; }
		bool LoggedIn { get; set; }
		string UserDomain { get; set; }
		string Language { get; set; }
		string RequestedUserLogin { get; set; }
	}
}
