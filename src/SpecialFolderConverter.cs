/*
 * Expands placeholder tokens such as %Desktop% or %ProgramFiles% in a path into special folder
 * paths from Environment.GetFolderPath. Convert runs one string Replace per token in a fixed order
 * and returns the result. Text that matches no token, including environment variables such as
 * %TEMP%, is left as it is.
 */
namespace CoverStationDX
{
    using System;

    internal class SpecialFolderConverter
    {
        #region フィールド
        /// <summary>
        /// Each token includes both percent signs, so %Desktop% never matches inside
        /// %DesktopDirectory%, and the order of replacements does not matter among these tokens.
        /// </summary>
        private const string ApplicationData = "%ApplicationData%";
        private const string CommonApplicationData = "%CommonApplicationData%";
        private const string CommonProgramFiles = "%CommonProgramFiles%";
        private const string Cookies = "%Cookies%";
        private const string Desktop = "%Desktop%";
        private const string DesktopDirectory = "%DesktopDirectory%";
        private const string Favorites = "%Favorites%";
        private const string History = "%History%";
        private const string InternetCache = "%InternetCache%";
        private const string LocalApplicationData = "%LocalApplicationData%";
        private const string MyComputer = "%MyComputer%";
        private const string MyDocuments = "%MyDocuments%";
        private const string MyMusic = "%MyMusic%";
        private const string MyPictures = "%MyPictures%";
        private const string Personal = "%Personal%";
        private const string ProgramFiles = "%ProgramFiles%";
        private const string Programs = "%Programs%";
        private const string Recent = "%Recent%";
        private const string SendTo = "%SendTo%";
        private const string StartMenu = "%StartMenu%";
        private const string Startup = "%Startup%";
        /// <summary>
        /// Inside this class the simple name System means this constant rather than the namespace,
        /// so types from the namespace are used through the using directive without a System
        /// prefix.
        /// </summary>
        private const string System = "%System%";
        private const string Templates = "%Templates%";
        #endregion

        public static string Convert(string s)
        {

            // Replace is ordinal and case-sensitive, so %desktop% is left unchanged, and a null s
            // throws NullReferenceException. For example, %Desktop%\App.lnk becomes the desktop
            // folder path followed by \App.lnk.
            s = s.Replace(ApplicationData, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            s = s.Replace(CommonApplicationData, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            s = s.Replace(CommonProgramFiles, Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            s = s.Replace(Cookies, Environment.GetFolderPath(Environment.SpecialFolder.Cookies));
            s = s.Replace(Desktop, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            s = s.Replace(DesktopDirectory, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            s = s.Replace(Favorites, Environment.GetFolderPath(Environment.SpecialFolder.Favorites));
            s = s.Replace(History, Environment.GetFolderPath(Environment.SpecialFolder.History));
            s = s.Replace(InternetCache, Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
            s = s.Replace(LocalApplicationData, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            s = s.Replace(MyComputer, Environment.GetFolderPath(Environment.SpecialFolder.MyComputer));
            // %MyDocuments% and %Personal% both map to SpecialFolder.Personal, so they expand to
            // the same folder.
            s = s.Replace(MyDocuments, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            s = s.Replace(MyMusic, Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
            s = s.Replace(MyPictures, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
            s = s.Replace(Personal, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            s = s.Replace(ProgramFiles, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            s = s.Replace(Programs, Environment.GetFolderPath(Environment.SpecialFolder.Programs));
            s = s.Replace(Recent, Environment.GetFolderPath(Environment.SpecialFolder.Recent));
            s = s.Replace(SendTo, Environment.GetFolderPath(Environment.SpecialFolder.SendTo));
            s = s.Replace(StartMenu, Environment.GetFolderPath(Environment.SpecialFolder.StartMenu));
            s = s.Replace(Startup, Environment.GetFolderPath(Environment.SpecialFolder.Startup));
            // The class name marks this as the constant, which is also what the simple name would
            // resolve to here.
            s = s.Replace(SpecialFolderConverter.System, Environment.GetFolderPath(Environment.SpecialFolder.System));
            s = s.Replace(Templates, Environment.GetFolderPath(Environment.SpecialFolder.Templates));

            return s;
        }
    }
}
