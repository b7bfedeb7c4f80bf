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
            Brands = ListBrand.Select(x => x.Brand).Distinct().ToList();
            
            if (!IsPostBack)
            {
                ListItemCollection list = new ListItemCollection();
                foreach (var item in Brands)
                {
                    list.Add(new ListItem(item, item));
                }
                ddlBrand.DataSource = list;
                ddlBrand.DataBind();

                ListItemCollection list1 = new ListItemCollection();
                foreach (var item in ListBrand)
                {
                    list1.Add(new ListItem(string.Format("{0}-{1}", item.Brand,item.Norms), item.ID.ToString()));
                }
                ddlBrandNorms.DataSource = list1;
                ddlBrandNorms.DataTextField = "Text";
                ddlBrandNorms.DataValueField = "Value";
                ddlBrandNorms.DataBind();
                

            }
            
            scanList = Main.GetScanList();
        }
        protected void btnAddBrand_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtBrand.Text))
            {
                string brand = ddlBrand.SelectedValue;
                BrandNorm c = new BrandNorm();
                c.Norms = txtBrand.Text.Trim();
                c.Brand = brand;
                Main.InsertBrandNorm(c);
            }
            this.Response.Redirect(Request.Url.ToString());
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCount.Text))
            {
                int count = 0;
                int.TryParse(txtCount.Text, out count);
                if (count > 0 && ddlBrandNorms.SelectedItem != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        Main.AddScanCode(Main.GenerateRandom(13),"", Convert.ToInt32(ddlBrandNorms.SelectedItem.Value));

                    }
                }

            }
            this.Response.Redirect(Request.Url.ToString());
        }
    }
}
