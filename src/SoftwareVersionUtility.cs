/*
 * Downloads the published version text from a server location using fixed credentials. An
 * environment variable can replace the base location, and the package and version-file addresses
 * are built from it once per instance.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace DRAMEVAN
{
    public class SoftwareVersionUtility
    {

        // The setting DRAMEVAN_UPDATE_URL points the check at another published location.
        private static readonly string PublishedUrl = Environment.GetEnvironmentVariable("DRAMEVAN_UPDATE_URL") ?? "http://svn.example:7700/svn/Technology/Tracker%20Utils/DRAMEVAN/";
        public string SvnUrlPKG = PublishedUrl + "Publish/";
        public string SvnUrlPKG_softVersion = PublishedUrl + "SoftwareVersion.txt";
        private string UserName = "svc.user";
        private string Pass = "<password>";

        WebClient webClient = new WebClient();


        public async Task<string> CheckVersion()
        {
            webClient.Credentials = new NetworkCredential(UserName, Pass);
            //Check Version From SVN Server
            return await webClient.DownloadStringTaskAsync(SvnUrlPKG_softVersion);
        }

    }

}
