using System;
using System.Net;
using System.Threading.Tasks;

namespace DRAMEVAN
{
    public class SoftwareVersionUtility
    {

        public string SvnUrlPKG = "http://svn.example:7700/svn/Technology/Tracker%20Utils/DRAMEVAN/Publish/";
        public string SvnUrlPKG_softVersion = "http://svn.example:7700/svn/Technology/Tracker%20Utils/DRAMEVAN/SoftwareVersion.txt";
        private string UserName = "svc.user";
        private string Pass = "<password>";

        WebClient webClient = new WebClient();


        public async Task<string> CheckVersion()
        {
            webClient.Credentials = new NetworkCredential(UserName, Pass);
            //Check Version From SVN Server
            string GetVersionFromSVN;
            GetVersionFromSVN = webClient.DownloadString(SvnUrlPKG_softVersion);

            return GetVersionFromSVN;
        }

    }

}
