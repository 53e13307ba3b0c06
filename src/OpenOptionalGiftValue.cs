/*
 * Server reply for opening the optional gift activity, and the rows of gifts it offers.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpenOptionalGiftValue
{
    public ActionResult actionResult;
    public List<ExchangeListValue> listInfo;
    public string time_str;
    public int remainingTime;
    public int ngold;
    public int maxnum;
    /// <summary>
    /// tnum and dnum are changed locally by OptionalGiftController after each claim; the
    /// activations left are shown as maxnum - dnum - tnum.
    /// </summary>
    public int tnum;
    public int dnum;
}

public class ExchangeListValue
{
    public int sid;
    public int bid;
    public string ctype;
    public int id;
    public int num;

    /// <summary>
    /// Overwritten by the controller from tnum &gt; 0 and used to enable the row's Get button.
    /// </summary>
    public bool isCanGet;
}
