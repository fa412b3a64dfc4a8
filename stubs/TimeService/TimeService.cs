// Stand-in for the time server the shop asks (cgi_svrtime): answers this machine's date and time as "yyyy-MM-dd HH:mm:ss".
using System;
using System.Globalization;

public static class TimeService
{
    public static string Answer(string url)
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
