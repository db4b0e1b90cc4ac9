/*
 * Backs a user configuration view that offers three level names, chosen by a zero-based index. Its
 * change-password command publishes the chosen name through the Prism event aggregator for another
 * part of the program to handle. Password properties can be set from outside but read only within
 * the class. A helper compares two SecureStrings by copying them to unmanaged BSTRs, comparing
 * characters and zeroing the copies afterwards.
 */
using System.Collections.Generic;
using System.Security;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;
using CurrentUser;
using RalviRen.Services.Logger;
using System.Security.Principal;
using System;

namespace RalviRen.Configuration.ViewModels
{
    public class UserConfigViewModel : BindableBase
    {
        /// <summary>
        /// Names offered for selection; UserSelectedItem indexes into this list.
        /// </summary>
        private List<string> availableUsers = new List<string> { "Level1", "Level2", "Level3" };
        public List<string> AvailableUsers 
        { 
            get => availableUsers; set => availableUsers = value; 
        }
        private int userSelectedItem = 0;
        /// <summary>
        /// Zero-based index into AvailableUsers; raising change notification keeps bound views in
        /// step.
        /// </summary>
        public int UserSelectedItem
        {
            get => userSelectedItem;
            set
            {
                userSelectedItem = value;
                RaisePropertyChanged();
            }
        }
        public ICommand okBtn { get; set; }
        public ICommand ChangePasswordBtn { get; set; }
        private ILogger log;
        public IEventAggregator ea;

        /// <summary>
        /// The private getter lets a view set the password while only this class can read it.
        /// </summary>
        public SecureString NewPassword
        {
            private get; set;
        }
        public SecureString ConfirmPassword
        {
            private get; set;
        }

        public UserConfigViewModel(IEventAggregator earef, ILogger logref)
        {
            log = logref;
            ea = earef;
            
            // Publishes the name at the selected index when the command runs; an index outside 0
            // to 2 makes the list indexer throw.
            ChangePasswordBtn = new DelegateCommand(() => ea.GetEvent<OpenChangePassword>().Publish(AvailableUsers[userSelectedItem]));
            okBtn = new DelegateCommand(okCmd);
        }
        private void okCmd()
        {

        }

        /// <summary>
        /// Throws ArgumentNullException on a null argument and returns false on differing lengths
        /// before any unmanaged copy is made.
        /// </summary>
        bool SecureStringEqual(SecureString s1, SecureString s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }
            if (s1.Length != s2.Length)
            {
                return false;
            }
            IntPtr bstr = IntPtr.Zero;
            IntPtr bstr2 = IntPtr.Zero;

            // Marks the following try/finally as a constrained execution region, so the runtime
            // prepares the finally block in advance and the BSTR cleanup runs reliably.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(s1);
                bstr2 = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(s2);
                unsafe
                {
                    // Walks both buffers one character at a time, stopping at the first null
                    // character in either; any mismatch returns false at once.
                    for (char* ptr = (char*)bstr.ToPointer(), ptr2 = (char*)bstr2.ToPointer(); *ptr != '\0' && *ptr2 != '\0'; ptr++, ptr2++)
                    {
                        if (*ptr != *ptr2)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            finally
            {
                // Zeroes and frees only the buffers that were actually allocated, so a failure in
                // the first conversion leaves nothing else to release.
                if (bstr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);
                }
                if (bstr2 != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr2);
                }
            }
        }
    }
}
