/*
 * Picks the application language and swaps the WPF string dictionary to match it. The constructor
 * reads the stored language, sets the thread UI culture through SetLanguage, and then loads a
 * Strings.xaml pack only if a folder with that exact name exists under LanguagePacks beside the
 * entry assembly, otherwise the en-GB pack. Loading a pack replaces any merged dictionary whose
 * source ends with Strings.xaml and then publishes DataUpdateEvent so subscribers can refresh.
 */
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Logger;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace test
{
    public class LanguageService :ILanguageService
    {
        private ILogger log;
        public Prism.Events.IEventAggregator ea;
        public CurrentUser.ICurrentUser cuser;
       
        public IConfigDatabaseRepo database;
        public System.Resources.ResourceManager resourceManager;

        private System.Globalization.CultureInfo currentCulture;
        public System.Globalization.CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
           {
               currentCulture = value;
               
           }
        }


        public LanguageService(IConfigDatabaseRepo configref, ILogger logref, CurrentUser.ICurrentUser cuserref, IEventAggregator earef)
        {
            ea = earef;
            log = logref;
            CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            cuser = cuserref;
            database = configref;
            string language = database.Language;
           
            // The "Not Set" marker falls back to the thread's culture name, for example "de-DE".
            if (language == "Not Set") language = currentCulture.ToString();
            
            SetLanguage(language);
            // The stored or derived name must match a folder name exactly, so "de-DE" is only
            // loaded when LanguagePacks\de-DE exists.
            bool supported = GetSupportedlanguages().Contains(language);
            if (supported && language != "") LoadStringResource(language);
            if (!supported || language == "") LoadStringResource("en-GB");
           
        }
        public void SetLanguage(string LanguageString)
        {
            try
            {
                // The user's language is assigned before the culture is built, so an unrecognised
                // name is still stored on the user even when the UI culture falls back to en-GB.
                cuser.Language = LanguageString;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(LanguageString);
              
            }
            catch (Exception e)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");

                log.Error("failed to set language " + LanguageString + " Exception:"+e.Message);

            }
        }

        public void LoadStringResource(string locale)
        {
            try
            {
                ResourceDictionary dict = new ResourceDictionary();
              
                string binPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                string filename = binPath + @"\LanguagePacks\" + locale+@"\Strings.xaml";
                log.Information("language path:" + filename);
                // Assigning Source loads the file here, so a missing or invalid pack throws before
                // the old dictionary is removed, and the previous strings stay in place.
                dict.Source = new Uri(filename, UriKind.Absolute);
                // Only the first dictionary ending in Strings.xaml is replaced, which keeps a
                // single language pack merged after each load.
                ResourceDictionary oldDict = (from d in Application.Current.Resources.MergedDictionaries
                                              where d.Source.OriginalString.EndsWith("Strings.xaml")
                                              select d).FirstOrDefault();
                if (oldDict != null)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(oldDict);
                }
                Application.Current.Resources.MergedDictionaries.Add(dict);
                ea.GetEvent<DataUpdateEvent>().Publish();
                log.Information("language changed to " + locale);
            }

            catch (Exception e)
            {
                log.Error("unable to load language file LanguageService->loadStringResource, Exception :" + e.Message );
            }
        }




        private List<string> GetSupportedlanguages()
        {
            List<string> suupportedLanguages = new List<string>();
            try
            {
                string binPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                string languagePacksPath = binPath + @"\LanguagePacks\";
                string[] dirs = Directory.GetDirectories(languagePacksPath);
                foreach (string dir in dirs)
                {
                    // Cutting off the base path leaves only the folder name, for example "fr-FR".
                    string folder = dir.Remove(0, languagePacksPath.Length);

                    suupportedLanguages.Add(folder);
                }
                return suupportedLanguages;
            }
            catch (Exception e)
            {
                log.Error("Unable to retrieve supported languages, languageService->GetSupportedLanguages ,Exception:" + e.Message);
                // On failure, whatever names were collected so far are returned, possibly none,
                // which sends the constructor to the en-GB pack.
                return suupportedLanguages;
            }
        }
    }
    }
