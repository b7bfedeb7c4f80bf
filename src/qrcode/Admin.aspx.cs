/*
 * Shows an admin page for brand norms and scan codes. Each request loads all brand-norm records
 * and scans from Main. On first load it fills two dropdowns, one with distinct brands and one with
 * brand-norm pairs. The two buttons add a norm under a chosen brand or create a batch of codes for
 * a chosen pair. Each button then redirects back to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Common;
namespace QRCode
{
    public partial class Admin : System.Web.UI.Page
    {
        public  List<BrandNorm> ListBrand = new List<BrandNorm>();
        public List<string> Brands = new List<string>();
        public List<Scan> scanList = new List<Scan>();
       
        protected void Page_Load(object sender, EventArgs e)
        {
            ListBrand = Main.GetBrandNormList();
            // Distinct brand names, for example rows (A,x), (A,y) and (B,z) give [A, B].
            Brands = ListBrand.Select(x => x.Brand).Distinct().ToList();
            
            // Binding happens only on first load. On postback the items and selection come back
            // from view state, and rebinding here would reset the choice before the click handler
            // reads it.
            if (!IsPostBack)
            {
                ListItemCollection brandItems = new ListItemCollection();
                foreach (var item in Brands)
                {
                    brandItems.Add(new ListItem(item, item));
                }
                ddlBrand.DataSource = brandItems;
                ddlBrand.DataBind();

                ListItemCollection brandNormItems = new ListItemCollection();
                foreach (var item in ListBrand)
                {
                    // The text reads "Brand-Norms" and the value holds the record ID, which
                    // btnCreate_Click converts back to an int.
                    brandNormItems.Add(new ListItem(string.Format("{0}-{1}", item.Brand,item.Norms), item.ID.ToString()));
                }
                ddlBrandNorms.DataSource = brandNormItems;
                ddlBrandNorms.DataTextField = "Text";
                ddlBrandNorms.DataValueField = "Value";
                ddlBrandNorms.DataBind();
                

            }
            
            scanList = Main.GetScanList();
        }
        protected void btnAddBrand_Click(object sender, EventArgs e)
        {
            // Blank norm text inserts nothing, but the page still redirects.
            if (!string.IsNullOrEmpty(txtBrand.Text))
            {
                string brand = ddlBrand.SelectedValue;
                BrandNorm brandNorm = new BrandNorm();
                brandNorm.Norms = txtBrand.Text.Trim();
                brandNorm.Brand = brand;
                Main.InsertBrandNorm(brandNorm);
            }
            // The redirect turns the postback into a fresh GET, so the dropdowns rebind with the
            // new row.
            this.Response.Redirect(Request.Url.ToString());
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCount.Text))
            {
                int count = 0;
                // Non-numeric input leaves count at 0, so no codes are created.
                int.TryParse(txtCount.Text, out count);
                if (count > 0 && ddlBrandNorms.SelectedItem != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each pass adds one code from GenerateRandom(13), with an empty second
                        // argument and the selected brand-norm ID.
                        Main.AddScanCode(Main.GenerateRandom(13),"", Convert.ToInt32(ddlBrandNorms.SelectedItem.Value));

                    }
                }

            }
            this.Response.Redirect(Request.Url.ToString());
        }
    }
}
