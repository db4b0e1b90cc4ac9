/*
 * Keeps bindable session state for the current operator: name, tier, login flags, Windows domain,
 * language and a requested login. Setting Tier also sets the ShowTier2 and ShowTier3 visibilities,
 * so bound views show or hide tier panels. The constructor fills UserDomain from the Windows
 * account name. All setters raise property-change notifications through Prism's BindableBase.
 */
using Prism.Mvvm;
using Prism.Events;
using RalviRen.Services.Logger;
using System;
using System.Security.Principal;
using System.Windows;

namespace CurrentUser
{

	public class CurrentUser : BindableBase, ICurrentUser
	{
		private IEventAggregator ea;
		private ILogger log;
		public CurrentUser(IEventAggregator earef, ILogger logref)
		{
			ea = earef;
			log = logref;
			// An account name such as "WORKGROUP\op1" gives "WORKGROUP". A name with no backslash
			// is kept whole.
			UserDomain = WindowsIdentity.GetCurrent().Name.Split('\\')[0];
		}

		private string operatorName = "None";
		public string OperatorName
		{
			get { return operatorName; }
			set
			{
				// The change is raised on every set, even if the value is unchanged. The
				// SetProperty-based properties skip unchanged values.
				operatorName = value;
				this.RaisePropertyChanged("OperatorName");
			}
		}

		private bool tier2AlreadyLogged = false;
		public bool Tier2AlreadyLogged
		{
			get { return tier2AlreadyLogged; }
			set
			{
				tier2AlreadyLogged = value;
				this.RaisePropertyChanged("Tier2AlreadyLogged");
			}
		}

		private bool tier3AlreadyLogged = false;
		public bool Tier3AlreadyLogged
		{
			get { return tier3AlreadyLogged; }
			set
			{
				tier3AlreadyLogged = value;
				this.RaisePropertyChanged("Tier3AlreadyLogged");
			}
		}

		private string tier = "0";
		public string Tier
		{
			get { return tier; }
			set
			{
				// Tiers are compared as exact strings. "3" shows both panels and "2" shows only
				// tier 2. Null, "1" or any other value hides both.
				if (value == "3")
				{
					ShowTier2 = Visibility.Visible;
					ShowTier3 = Visibility.Visible;
				}
				else if (value == "2")
				{
					ShowTier2 = Visibility.Visible;
					ShowTier3 = Visibility.Collapsed;
				}
				else
				{
					ShowTier2 = Visibility.Collapsed;
					ShowTier3 = Visibility.Collapsed;
				}

				// The visibilities are updated before the tier is stored, so their notifications
				// fire first. Tier itself is only raised if the value changed.
				SetProperty(ref tier, value);
			}
		}

		private Visibility showTier2 = Visibility.Collapsed;
		public Visibility ShowTier2 { get => showTier2; set => SetProperty(ref showTier2, value); }

		private Visibility showTier2Collapsed = Visibility.Collapsed;
		public Visibility ShowTier2Collapsed { get => showTier2Collapsed; set => SetProperty(ref showTier2Collapsed, value); }

		private Visibility showTier3 = Visibility.Collapsed;
		public Visibility ShowTier3 { get => showTier3; set => SetProperty(ref showTier3, value); }


		private bool loggedIn = false;
		public bool LoggedIn
		{
			get { return loggedIn; }
			set
			{
				loggedIn = value;
				this.RaisePropertyChanged("LoggedIn");
			}
		}


		private string userDomain;

		public string UserDomain
		{
			get { return userDomain; }
			set { SetProperty(ref userDomain, value); }
		}

		private string language = "en-EN";
		public string Language
		{
			get { return language; }
			set { SetProperty(ref language, value); }
		}


		private string requestedUserLogin = "";

		public string RequestedUserLogin
		{
			get { return requestedUserLogin; }
			set
			{
				requestedUserLogin = value;
				this.RaisePropertyChanged("RequestedUserLogin");
			}
		}

	}
}
