/*
 * Backs the user-management window with a bindable index, hash, tier and title, write-only
 * password fields that the view fills, and close, save and cancel commands that each publish
 * CloseUserManagerViewEvent. SecureStringEqual compares two SecureStrings by copying both into
 * unmanaged BSTRs, walking them character by character, and then zeroing and freeing the copies.
 */
using RalviRen.Events;
using RalviRen.Services.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Input;

namespace UserManagement.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        
        IEventAggregator ea;
        ILogger log;
        int index;
        string hashpassword;
        string tier;

        public ICommand CloseBtn { get; set; }
        public ICommand SaveBtn { get; set; }
        public ICommand CancelBtn { get; set; }
        public ICommand okBtn { get; set; }
        /// <summary>
        /// The password is write-only from outside: the view sets it from the PasswordBox, and only
        /// this class can read it.
        /// </summary>
        public SecureString NewPassword { private get; set; }

        public SecureString ConfirmPassword { private get; set; }

        public int Index
        { get { return index; }
            set
            {
                index = value;
                RaisePropertyChanged("Index");
            } }

        public string HashPassword
        {
            get { return hashpassword; }
            set { hashpassword = value; RaisePropertyChanged("HashPassword");
            }
        }

        public string Tier
        { get { return tier; }
            set
            {
                tier = value;
                RaisePropertyChanged("Tier");
            }
        }
        string _title = "User Management";

        public string Title
        {
            get { return _title; }
            // SetProperty raises PropertyChanged only when the value differs, unlike the other
            // setters, which always raise it.
            set { SetProperty(ref _title, value); }
        }

        public MainWindowViewModel(IEventAggregator earef, ILogger logref)
        {
            log = logref;
            ea = earef;
            CloseBtn = new DelegateCommand(CloseCmd);
            SaveBtn = new DelegateCommand(SaveCmd);
            CancelBtn = new DelegateCommand(CancelCmd);
            okBtn = new DelegateCommand(okCmd);
        }

        private void CloseCmd()
        {
            
            ea.GetEvent<CloseUserManagerViewEvent>().Publish();
        }

        private void SaveCmd()
        {
            ea.GetEvent<CloseUserManagerViewEvent>().Publish();
        }

        private void CancelCmd()
        {
            ea.GetEvent<CloseUserManagerViewEvent>().Publish();
        }

        private void okCmd()
        {
            
            
        }

        bool SecureStringEqual(SecureString s1, SecureString s2)
        {
            if (s1 == null) { throw new ArgumentNullException("s1"); }
            if (s2 == null) { throw new ArgumentNullException("s2"); }

            // Unequal lengths decide the result without copying either secret into memory.
            if (s1.Length != s2.Length) { return false; }

            IntPtr ss1Ptr = IntPtr.Zero, ss2Ptr = IntPtr.Zero;

            // Prepares the finally block ahead of time as a constrained region, so the BSTR
            // cleanup can still run under out-of-memory or thread-abort conditions.
            RuntimeHelpers.PrepareConstrainedRegions();

            try
            {
                ss1Ptr = Marshal.SecureStringToBSTR(s1);
                ss2Ptr = Marshal.SecureStringToBSTR(s2);

                unsafe
                {
                    char* ss1 = (char*)ss1Ptr.ToPointer();
                    char* ss2 = (char*)ss2Ptr.ToPointer();
                    // The loop stops at the first terminating null; the lengths already match, so
                    // both strings end together. For example, "abc" against "abd" matches a and b,
                    // then returns false at c.
                    for (; *ss1 != 0 && *ss2 != 0; ++ss1, ++ss2)
                        if (*ss1 != *ss2) { return false; }
                }
                return true;
            }
            finally
            {
                // ZeroFreeBSTR overwrites the plaintext copy before freeing it; the zero check
                // skips a pointer whose conversion never ran.
                if (ss1Ptr != IntPtr.Zero) Marshal.ZeroFreeBSTR(ss1Ptr);
                if (ss2Ptr != IntPtr.Zero) Marshal.ZeroFreeBSTR(ss2Ptr);
            }
        }

    }
    
}
