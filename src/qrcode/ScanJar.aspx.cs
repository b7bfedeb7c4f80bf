/*
 * Counts a scan for the code in the query string once per visit, then reads the current total into
 * ScanCount.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Common;
namespace QRCode
{
    public partial class ScanJar : System.Web.UI.Page
    {
       public int ScanCount = 0;
       public string Code=string.Empty;

       private System.Collections.Hashtable sids = new System.Collections.Hashtable();
        protected void Page_Load(object sender, EventArgs e)
        {
            Code = Request.QueryString["Code"];
            string sid = "";
             if (Request.QueryString["sid"] != null)
            {
                sid = Request.QueryString["sid"];
            }
             // With no sid, the scan is counted once and the page redirects with a new GUID sid,
             // so reloading that URL does not count it again. The "&" assumes the URL already has
             // a query string.
             if (sid == "")
             {
                 sid = System.Guid.NewGuid().ToString();
                 Main.AddCountScan(Code);
                 
                Response.Redirect(Request.Url.ToString() + "&sid=" + sid);
                
                Response.End();
             }
             
              if (!IsPostBack&&sids[sid]==null)
              {
                  sids.Add(sid, "..");

               
              }
              // This is read after any increment, so the total includes this visit.
              ScanCount = Main.GetScanCount(Code);
        }

    }
}
