/*
 * Backs the configuration screen: it lists the language packs found as subfolders of
 * ./LanguagePacks, shows the stored report folder and export file types, and writes edits back
 * through the configuration repository. The constructor reads CurrentConfig once to fill
 * ReportPath and the three file-type flags, and CancelCmd reloads them the same way. SaveCmd first
 * builds the report folder tree, then writes the path and a pipe-joined type list, and shows
 * either the success or the failure marker. The close and user-management buttons only publish
 * events, and SelectedLanguage is not read by the save.
 */
using System.Collections.Generic;
using System.Security;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;
using System.IO;
using RalviRen.Configuration.Models;
using System.Windows;
using CurrentUser;
using System.Linq;
using RalviRen.Services.Logger;
using System.Security.Principal;
using System;
using System.Windows.Forms;
namespace RalviRen.Configuration.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        #region "Bindable Properties"

        public ICommand CloseBtn { get; set; }
        public ICommand SaveBtn { get; set; }
        public ICommand CancelBtn { get; set; }
        public ICommand OpenFolderBtn { get; set; }
        public ICommand UsermanagementBtn { get; set; }

        private IEventAggregator ea;
        private IConfigDatabaseRepo databaserepo;
        /// <summary>
        /// Assigned last in the constructor and read through Currentuser, which raises no change
        /// notification.
        /// </summary>
        public ICurrentUser cuser;
        
        /// <summary>
        /// Holds the same repository object as databaserepo: stored values are read back through
        /// this one and written through that one.
        /// </summary>
        private IConfigDatabaseRepo currentConfig;
        public IConfigDatabaseRepo CurrentConfig 
        {
            get => currentConfig;
            set
            {
                currentConfig = value;
                RaisePropertyChanged();
            }
        }
        private List<Language> availableLanguages = new List<Language>();
        public List<Language> AvailableLanguages 
        {
            get => availableLanguages;
            set
            {
                SetProperty(ref availableLanguages, value);
            }
        }

        /// <summary>
        /// The ID of an AvailableLanguages entry, or null when the stored language matches no
        /// folder.
        /// </summary>
        private int? selectedLanguage;

        public int? SelectedLanguage
        {
            get => selectedLanguage;
            set
            {
                SetProperty(ref selectedLanguage, value);
            }
        }
        /// <summary>
        /// SaveSuccess and SaveFailed are never both Visible: each command sets one and collapses
        /// the other, or collapses both.
        /// </summary>
        private Visibility saveSuccess;
        public Visibility SaveSuccess
        {
            get => saveSuccess; set
            {
                SetProperty(ref saveSuccess, value);
            }
        }
        private Visibility saveFailed;
        public Visibility SaveFailed
        {
            get => saveFailed; set
            {
                SetProperty(ref saveFailed, value);
            }
        }
        private string reportPath;
        public string ReportPath
        {
            get => reportPath;
            set
            {
                // Like CurrentConfig, this notifies on every assignment, even of an equal value.
                reportPath = value;
                RaisePropertyChanged();
            }
        }

        private int index = 0;

        public int Index
        {
            get => index;
            set
            {
                index = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Half the primary screen's width, taken once at construction and never updated; a
        /// 1920-pixel-wide screen gives 960.
        /// </summary>
        private double width = SystemParameters.PrimaryScreenWidth / 2d;
        public double Width
        {
            get => width;
        }

        private double height = SystemParameters.PrimaryScreenHeight / 2d;
        public double Height
        {
            get => height;
        }
        public ICurrentUser Currentuser
        {
            get => cuser;
        }
        #endregion

        private ILogger log;
        public MainWindowViewModel(IEventAggregator earef, IConfigDatabaseRepo databasereporef, ILogger logref, ICurrentUser cuserref)
        {
            ea = earef;
            databaserepo = databasereporef;
            log = logref;
            CurrentConfig = databasereporef;
            UsermanagementBtn = new DelegateCommand(UsermanagementCmd);
            CancelBtn = new DelegateCommand(CancelCmd);
            CloseBtn = new DelegateCommand(closeCmd);
            SaveBtn = new DelegateCommand(SaveCmd);
            OpenFolderBtn = new DelegateCommand(OpenFolderCmd);
            //Load Languages
            string languageDirRoot = "./LanguagePacks/";
            // The relative root resolves against the process's current directory; if the folder is
            // missing, GetDirectories throws and the view model can't be built.
            var languageFolders = Directory.GetDirectories(languageDirRoot).ToList();
            var languageIndex = 0;
            foreach (var dir in languageFolders)
            {
                var lang = new Language();
                // GetDirectories keeps the root as given, so stripping it leaves the folder name:
                // ./LanguagePacks/English becomes English.
                lang.Name = dir.Replace(languageDirRoot,"");
                // IDs count up from 0 in enumeration order, so each ID equals the entry's position
                // in AvailableLanguages.
                lang.ID = languageIndex;
                AvailableLanguages.Add(lang);
                languageIndex++;            
            }
            // Exact, case-sensitive match on the stored name; with no match currentLang is null,
            // and the null-conditional below leaves SelectedLanguage null.
            Language currentLang = AvailableLanguages.Where(l => l.Name == CurrentConfig.Language).FirstOrDefault();
            //Default selected language
            SelectedLanguage = null;
            SelectedLanguage = currentLang?.ID;
            SaveSuccess = Visibility.Collapsed;
            SaveFailed = Visibility.Collapsed;
            ReportPath = CurrentConfig.ReportPath;
            SetFileTypeState();
            RaisePropertyChanged("SelectedLanguage");
            cuser = cuserref;
            log.Information("configuration started");
        }

        private bool _isPdfSelected;
        public bool IsPdfSelected
        {
            get { return _isPdfSelected; }
            set
            {
                if (_isPdfSelected != value)
                {
                    _isPdfSelected = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _isCsvSelected;
        public bool IsCsvSelected
        {
            get { return _isCsvSelected; }
            set
            {
                if (_isCsvSelected != value)
                {
                    _isCsvSelected = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _isDocxSelected;
        public bool IsDocxSelected
        {
            get { return _isDocxSelected; }
            set
            {
                if (_isDocxSelected != value)
                {
                    _isDocxSelected = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Clears all three flags, then sets one per exact token: CSV|Docx turns CSV and Docx on
        /// and PDF off, while lowercase tokens such as csv match nothing.
        /// </summary>
        private void SetFileTypeState()
        {
            IsCsvSelected = false;
            IsPdfSelected = false;
            IsDocxSelected = false;
            var filetypes = CurrentConfig.ExportFileTypes.Split('|');
            foreach (var filetype in filetypes)
            {
                if (filetype == "CSV")
                {
                    IsCsvSelected = true;
                }
                if (filetype == "PDF")
                {
                    IsPdfSelected = true;
                }
                if (filetype == "Docx")
                {
                    IsDocxSelected = true;
                }
            }
        }
        /// <summary>
        /// Only publishes; closing is up to the subscriber, and edits not yet saved are not
        /// written.
        /// </summary>
        private void closeCmd()
        {
            ea.GetEvent<CloseConfigWindow>().Publish();
        }
        /// <summary>
        /// The folder tree is created before the file types are checked, so a failed type check can
        /// still leave new folders behind. Any exception from the path check, the type check or the
        /// repository write shows SaveFailed and goes no further.
        /// </summary>
        private void SaveCmd()
        {
            try
            {
                //Checks if we have valid report path
                GenerateReportPaths(ReportPath);
                var filetypes = "";
                if (IsCsvSelected == false && IsDocxSelected == false && IsPdfSelected == false)
                {
                    throw new ApplicationException("No file types selected");
                }
                List<string> buildfiletypes = new List<string>();
                if (IsCsvSelected) { buildfiletypes.Add("CSV"); }
                if (IsPdfSelected) { buildfiletypes.Add("PDF"); }
                if (IsDocxSelected) { buildfiletypes.Add("Docx"); }
                // Joined in the fixed order CSV, PDF, Docx: PDF and Docx selected give PDF|Docx,
                // the form SetFileTypeState reads back.
                filetypes = string.Join("|",buildfiletypes);
                // Only the report path and the type list are passed; the other arguments are zero
                // or empty.
                databaserepo.UpdateConfiguration(0, "", ReportPath, "", "",filetypes);
                SaveSuccess = Visibility.Visible;
                SaveFailed = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                SaveFailed = Visibility.Visible;
                SaveSuccess = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ReportPath changes only when the dialog returns OK; any exception leaves it unchanged.
        /// </summary>
        private void OpenFolderCmd()
        {
            try
            {
                FolderBrowserDialog fd = new FolderBrowserDialog();


                
                fd.RootFolder = Environment.SpecialFolder.MyComputer;
                // Path.Combine returns its second argument when that is rooted, so the preselected
                // folder is c:\ whatever the first argument holds.
                fd.SelectedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyComputer), "c:\\");
                if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ReportPath = fd.SelectedPath;
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Accepts any text that resolves to a full path, creates the root if missing, then the
        /// Logs folder and the three tier folders under it, leaving existing folders as they are.
        /// For D:\Out this yields D:\Out\Logs, D:\Out\Bulk Process (Level 1) and so on. Throws
        /// ApplicationException when the text doesn't resolve or the root still doesn't exist after
        /// creation.
        /// </summary>
        private void GenerateReportPaths(string reportPath)
        {
            string path = reportPath;
            // Relative text passes as well: GetFullPath resolves it against the current directory,
            // so Reports becomes a folder under it.
            bool validpath = IsValidPath(reportPath);
            if (validpath)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                    if (!Directory.Exists(path))
                    {
                        throw new ApplicationException("Invalid directory");
                    }
                }
                string TestLogPath = string.Format("{0}\\Logs", path);
                if (!Directory.Exists(TestLogPath))
                {
                    Directory.CreateDirectory(TestLogPath);

                }
                string Tier1Path = string.Format("{0}\\Bulk Process (Level 1)", path);
                if (!Directory.Exists(Tier1Path))
                {
                    Directory.CreateDirectory(Tier1Path);
                }
                string Tier2Path = string.Format("{0}\\Diagnostic Files (Level 2)", path);
                if (!Directory.Exists(Tier2Path))
                {
                    Directory.CreateDirectory(Tier2Path);
                }
                string Tier3Path = string.Format("{0}\\RalviRen Technical", path);
                if (!Directory.Exists(Tier3Path))
                {
                    Directory.CreateDirectory(Tier3Path);
                }
            }
            else
            {
                throw new ApplicationException("Invalid Path");
            }
        }
        /// <summary>
        /// True when the text resolves to a full path; existence and write access are not checked.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            string pathResult;
            return TryGetFullPath(path, out pathResult);
        }
        // Computes the FullPath of a possibly invalid path. We follow convention here
        // and do not throw on common errors (null and empty).
        public static bool TryGetFullPath(string path, out string result)
        {
            result = string.Empty;
            // Null, empty and whitespace-only input return false with result left empty, before
            // GetFullPath is tried.
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            bool status = false;

            try
            {
                // Only the four caught exception types turn into false; any other exception
                // reaches the caller.
                result = Path.GetFullPath(path);
                status = true;
            }
            // Check documentation for Path.GetFullPath for more information as to which
            // exceptions can be thrown and why we are catching only them.
            catch (System.ArgumentException) { }
            catch (System.Security.SecurityException) { }
            catch (System.NotSupportedException) { }
            catch (System.IO.PathTooLongException) { }

            return status;
        }
        #region Usermanagement
        /// <summary>
        /// Rereads the stored report path and file types and hides both markers; the language
        /// selection is not touched.
        /// </summary>
        private void CancelCmd()
        {
            ReportPath = null;
            ReportPath = CurrentConfig.ReportPath;
            SetFileTypeState();
            SaveFailed = Visibility.Collapsed;
            SaveSuccess = Visibility.Collapsed;
        }
        private void UsermanagementCmd()
        {
            ea.GetEvent<OpenUserManagerViewEvent>().Publish();
        }
        #endregion
        #region Support Functions
        private void setlanguage(string language)
        {
        }

        #endregion

    }
    /// <summary>
    /// One language pack: Name is its folder name, ID its position in AvailableLanguages.
    /// </summary>
    public class Language
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
