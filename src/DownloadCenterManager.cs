/*
 * Lists the downloadable files linked from one web page. The constructor turns a
 * semicolon-separated list of wildcard extensions into a regular expression that matches file-name
 * endings. ListFiles calls GetWebPage, which downloads the page at the stored url, going through a
 * proxy when one is configured. It then scans every anchor tag, keeps each href that matches the
 * filter, and prefixes it with the page's directory. It leaves out the running executable's own
 * file. Any download error makes GetWebPage return an empty string, and ListFiles then returns an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;

namespace Installer
{
    public class DownloadCenterManager
    {
        #region Private Constant
        /// <summary>
        /// Named groups are numbered in order of their opening brackets: HTML is 1, HRef is 2 and
        /// Title is 3.
        /// </summary>
        private const string _findAllHrefsPattern = @"(?<HTML><a[^>]*href\s*=\s*[\""\']?(?<HRef>[^""'>\s]*)[\""\']?[^>]*>(?<Title>[^<]+|.*?)?</a\s*>)";
        #endregion
        #region Fields
        private string _url;
        private string _filters;

        private ProxySettings _proxy;
        #endregion
        #region Properties / Indexers
        public string TopLevelUrl
        {
            get
            {
                if (_url.Equals(string.Empty))
                {
                    throw new ArgumentException("Please specify a url.");
                }
                return _url.Substring(0, _url.LastIndexOf("/"));
            }
        }
        #endregion
        #region Constructors
        public DownloadCenterManager(string url, string sFilters, ProxySettings ps)
        {
            _url = url;

            string[] sListFilter = sFilters.Split(';');
            string strSingleFilter = string.Empty;
            for (int i = 0; i < sListFilter.Length; i++)
            {
                // Each wildcard loses its '*', and the dot is escaped and anchored at the end:
                // "*.msi;*.exe" builds "\.msi$|\.exe$|" over the loop.
                strSingleFilter = "\\" + sListFilter[i].Replace("*", string.Empty) + "$|";
                _filters += strSingleFilter;
            }
            // Drops the trailing '|' so the last alternative is not an empty match; a single
            // filter "*.zip" ends as "\.zip$".
            _filters = _filters.Substring(0, _filters.Length - 1);

            _proxy = ps;
        }
        #endregion
        #region Methods
        public List<PackageFileDownload> ListFiles()
        {
            List<PackageFileDownload> l = new List<PackageFileDownload>();

            string webPage = GetWebPage();

            if (webPage != string.Empty)
            {

                string hrefValue = string.Empty;

                Regex foundHrefs = new Regex(_findAllHrefsPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);

                Regex matchFilters = new Regex(_filters, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                MatchCollection matches = foundHrefs.Matches(webPage);

                foreach (Match match in matches)
                {
                    // The value is the pattern's HRef group, so the link may be written in any
                    // case, with spaces around '=', and with double, single or no quotes.
                    hrefValue = match.Groups[2].Value;

                    if (matchFilters.IsMatch(hrefValue))
                    {
                        PackageFileDownload p = new PackageFileDownload();

                        p.strHREF = this.TopLevelUrl + "/" + hrefValue;
                        p.bDownloadSelected = false;

                        string strExecAssemblyFile = Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        // Takes the text after the last '/', which is the file name, and compares
                        // it case-sensitively with the running assembly's file name.
                        string strTemp1 = p.strHREF.Substring(p.strHREF.LastIndexOf("/") + 1, p.strHREF.Length - (p.strHREF.LastIndexOf("/") + 1));
                        if (strTemp1 != strExecAssemblyFile)
                            l.Add(p);
                    }
                }//foreach
            }

            return l;
        }

        private string GetWebPage()
        {
            string strWebPage = string.Empty;

            if (_url.Equals(string.Empty))
            {
                throw new ArgumentException("Please supply a url first.");
            }

            try
            {
                IWebProxy px = null;
                // A proxy is used only when a host is given, and it authenticates with the user,
                // password and domain from the settings.
                if (_proxy.Host != null && _proxy.Host != string.Empty)
                {
                    px = new WebProxy(_proxy.Host, _proxy.Port);
                    px.Credentials = new NetworkCredential(_proxy.UserName, _proxy.Password, _proxy.Domain);
                }

                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(_url);

                if (px != null)
                    webReq.Proxy = px;

                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();

                Stream stream = webResp.GetResponseStream();

                StreamReader reader = new StreamReader(stream);

                strWebPage = reader.ReadToEnd();

                stream.Close();
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so network and HTTP errors fall through and return
                // the empty string set above.
                ex.ToString();
            }

            return strWebPage;
        }
        #endregion
    }
}
