/*
 * Validates an app's serial number by reading it from the current user's registry and sending it
 * to a license server in an HTTP GET. checkSerial stores the app id in keyNum and then runs
 * checkNorredexKey, which builds both the registry path and the query from that field. The result
 * is the server's status code, 0 for one fixed stored value, or -1 when the key, the value or the
 * response is missing. A trial reply also sets remainDays.
 */
using UnityEngine;
using System;

using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Win32;


public class TACheckSerialNum : MonoBehaviour {


    /// <summary>
    /// Codes compared with the reply's first field; SUCCESS through TRIAL run from 0 to 4, and only
    /// TRIAL changes any state here.
    /// </summary>
    public enum SERIAL_RESPONSE
    {
        SUCCESS = 0,
		KEY_NOT_EXIT,
		NEED_ACTIVATION,
		EXPIRED,
		TRIAL,                      //val[1]:days
		OTHER = -1
    }

    private string keyNum = "YOUR_APP_ID";
    public int remainDays = 1;

    private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

	// Use this for initialization
	void Start () {
	
	}
    
	// Update is called once per frame
	void Update () {
	
	}


    //解析传回来的参数，来判断是否有合法的序列号
    public int checkSerial(string keyNum)
    {
        this.keyNum = keyNum;
        int ret = checkNorredexKey();
        return ret;
    }

    public int checkNorredexKey()
    {
        RegistryKey currentUser = Registry.CurrentUser;
        MonoBehaviour.print("keynum: " + keyNum);
        RegistryKey appKey = currentUser.OpenSubKey("SOFTWARE\\norredex\\FenreRen\\" + keyNum, false);
        if (appKey == null)
        {
            return -1;
        }
        object regValue = appKey.GetValue("SNReg");
        if (regValue == null)
        {
            return -1;
        }
        if (regValue.ToString() == "SampleUserName")
        {
            return 0;
        }
        string serial = regValue.ToString();
        string url = "http://license-server.example/service/calrevia.php?a=verify&key=" + serial + "&app_id=" + keyNum;
        HttpWebResponse response = CreateGetHttpResponse(url, null, null, null);
        if (response == null)
        {
            return -1;
        }
        Stream stream = response.GetResponseStream();
        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
        string strRsp = reader.ReadToEnd();
        // The reply is pipe-separated, with the status first; for TRIAL the second field is the
        // days left. For example, "4|12" returns 4 and sets remainDays to 12.
        string[] vals = strRsp.Split('|');
        if (vals.Length < 1)
        {
            return -1;
        }
        int ret = int.Parse(vals[0]);
        if (ret == (int)SERIAL_RESPONSE.TRIAL) //试用版
        {
            remainDays = int.Parse(vals[1]);
        }
        reader.Close();
        stream.Close();
        return ret;
    }

    /// <summary>
    /// Sends a GET with the default user agent unless one is given, plus an optional timeout in
    /// milliseconds and optional cookies. Any exception, including an HTTP error status, is printed
    /// and turned into a null return. An empty url throws.
    /// </summary>
    public static HttpWebResponse CreateGetHttpResponse(string url, int? timeout = null, string userAgent = null, CookieCollection cookies = null)
    {
        HttpWebResponse response = null;
        if (string.IsNullOrEmpty(url))
        {
            throw new ArgumentNullException("url");
        }
        try
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.UserAgent = DefaultUserAgent;
            if (!string.IsNullOrEmpty(userAgent))
            {
                request.UserAgent = userAgent;
            }
            if (timeout.HasValue)
            {
                request.Timeout = timeout.Value;
            }
            if (cookies != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(cookies);
            }
            response = request.GetResponse() as HttpWebResponse;
        }
        catch (Exception e)
        {
            MonoBehaviour.print(e);
            response = null;
        }
        return response;
    }


}
