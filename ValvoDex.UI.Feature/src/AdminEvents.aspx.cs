/*
 * Runs a forum administration page in ASP.NET Web Forms. Link buttons call LoadPanel with a panel
 * ID as their command argument; it hides the Panels directly under AdminForm, shows the named one
 * and fills its controls from the Category, Forum, Roles and People classes. Each later handler
 * reads the visible panel's controls, writes through those classes and rebinds the same controls
 * so the page shows the change. Categories and forums keep their order in a ListOrder value that
 * is renumbered in steps of two after an insert or a move. A mass mailing runs on a background
 * thread that exchanges data with request handlers only through Application state: the recipients,
 * subject, body, a status string that also carries the stop request, and the last error.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ValvoDex;

namespace ValvoDex.UI.Feature
{
    public class AdminPage : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Panel DefaultPanel;
        protected System.Web.UI.WebControls.LinkButton AddCategoryButton;
        protected System.Web.UI.WebControls.Panel AddCategoryPanel;
        protected System.Web.UI.WebControls.TextBox NewCategoryName;
        protected System.Web.UI.WebControls.LinkButton DeleteCategoryButton;
        protected System.Web.UI.WebControls.LinkButton OrderCategoriesButton;
        protected System.Web.UI.WebControls.Label ResultLabel;
        protected System.Web.UI.WebControls.Panel DeleteCategoryPanel;
        protected System.Web.UI.WebControls.DropDownList DeleteCategoryDropDown;
        protected System.Web.UI.WebControls.LinkButton DoDeleteCategoryButton;
        protected System.Web.UI.WebControls.LinkButton CategoryUpButton;
        protected System.Web.UI.WebControls.LinkButton CategoryDownButton;
        protected System.Web.UI.WebControls.ListBox OrderCategoryListBox;
        protected System.Web.UI.WebControls.Panel OrderCategoryPanel;
        protected System.Web.UI.WebControls.DropDownList DeleteRoleDropDown;
        protected System.Web.UI.WebControls.LinkButton DoDeleteRoleButton;
        protected System.Web.UI.WebControls.Panel AddForumPanel;
        protected System.Web.UI.WebControls.TextBox NewForumTitle;
        protected System.Web.UI.WebControls.TextBox NewForumDes;
        protected System.Web.UI.WebControls.LinkButton DoAddForumButton;
        protected System.Web.UI.WebControls.LinkButton AddForumButton;
        protected System.Web.UI.WebControls.DropDownList NewForumCategoryDropDown;
        protected System.Web.UI.WebControls.ListBox ForumOrderListBox;
        protected System.Web.UI.WebControls.DropDownList ForumOrderCategoryDropDown;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.LinkButton LinkButton2;
        protected System.Web.UI.WebControls.LinkButton OrderForumsButton;
        protected System.Web.UI.WebControls.Panel OrderForumPanel;
        protected System.Web.UI.WebControls.Panel ForumPropertyPanel;
        protected System.Web.UI.WebControls.DataGrid ForumPropertyList;
        protected System.Web.UI.WebControls.LinkButton ForumPropertiesButton;
        protected System.Web.UI.WebControls.Panel ForumRolePanel;
        protected System.Web.UI.WebControls.DropDownList ForumRoleSelectDropDown;
        protected System.Web.UI.WebControls.LinkButton LinkButton3;
        protected System.Web.UI.WebControls.LinkButton LinkButton4;
        protected System.Web.UI.WebControls.LinkButton LinkButton5;
        protected System.Web.UI.WebControls.LinkButton LinkButton6;
        protected System.Web.UI.WebControls.LinkButton ForumRolesButton;
        protected System.Web.UI.WebControls.ListBox PrivateForumRoles;
        protected System.Web.UI.WebControls.ListBox AllForumRoles;
        protected System.Web.UI.WebControls.ListBox PostForumRoles;
        protected System.Web.UI.WebControls.LinkButton AddRoleButton;
        protected System.Web.UI.WebControls.LinkButton DeleteRoleButton;
        protected System.Web.UI.WebControls.Panel AddRolePanel;
        protected System.Web.UI.WebControls.Panel DeleteRolePanel;
        protected System.Web.UI.WebControls.TextBox NewRoleTextBox;
        protected System.Web.UI.WebControls.LinkButton DoAddRoleButton;
        protected System.Web.UI.WebControls.LinkButton EditMemberButton;
        protected System.Web.UI.WebControls.Panel EditMemberPanel;
        protected System.Web.UI.WebControls.TextBox EditEmail;
        protected System.Web.UI.WebControls.TextBox EditPassword;
        protected System.Web.UI.WebControls.TextBox EditSig;
        protected System.Web.UI.WebControls.TextBox EditLoc;
        protected System.Web.UI.WebControls.TextBox EditDOB;
        protected System.Web.UI.WebControls.TextBox EditAIM;
        protected System.Web.UI.WebControls.TextBox EditICQ;
        protected System.Web.UI.WebControls.TextBox EditYahooMessenger;
        protected System.Web.UI.WebControls.TextBox EditWeb;
        protected System.Web.UI.WebControls.CheckBox EditMailingListCheckBox;
        protected System.Web.UI.WebControls.CheckBox EditPlainTextCheckBox;
        protected System.Web.UI.WebControls.CheckBox EditShowDetailCheckBox;
        protected System.Web.UI.WebControls.DropDownList EditTimeZoneDropDown;
        protected System.Web.UI.WebControls.CheckBox EditDaylightSavingsCheckBox;
        protected System.Web.UI.WebControls.LinkButton SubmitEditButton;
        protected System.Web.UI.WebControls.Panel EditMemberSearch;
        protected System.Web.UI.WebControls.Panel EditMemberDetail;
        protected System.Web.UI.WebControls.TextBox MemberSearchText;
        protected System.Web.UI.WebControls.LinkButton LinkButton7;
        protected System.Web.UI.WebControls.RadioButton NameRadio;
        protected System.Web.UI.WebControls.RadioButton EmailRadio;
        protected System.Web.UI.WebControls.ListBox MemberSearchList;
        protected System.Web.UI.WebControls.TextBox EditName;
        protected System.Web.UI.WebControls.TextBox EditQuotaPosts;
        protected System.Web.UI.WebControls.TextBox EditQuotaDays;
        protected System.Web.UI.WebControls.CheckBoxList EditMemberRoles;
        protected System.Web.UI.WebControls.LinkButton LinkButton8;
        protected System.Web.UI.WebControls.LinkButton BanEmailButton;
        protected System.Web.UI.WebControls.Panel BanEmailPanel;
        protected System.Web.UI.WebControls.TextBox NewBanEmail;
        protected System.Web.UI.WebControls.LinkButton LinkButton9;
        protected System.Web.UI.WebControls.ListBox BanEmailList;
        protected System.Web.UI.WebControls.LinkButton LinkButton10;
        protected System.Web.UI.WebControls.RadioButton RoleRadio;
        protected System.Web.UI.WebControls.TextBox EditMSNMessenger;
        protected System.Web.UI.WebControls.LinkButton ApprovePicButton;
        protected System.Web.UI.WebControls.Panel ApprovePicPanel;
        protected System.Web.UI.WebControls.DataList ApprovePhotosDataList;
        protected System.Web.UI.WebControls.LinkButton EmailMembersButton;
        protected System.Web.UI.WebControls.RadioButton OptInEmailRadio;
        protected System.Web.UI.WebControls.RadioButton AllEmailRadio;
        protected System.Web.UI.WebControls.TextBox EmailMembersSubject;
        protected System.Web.UI.WebControls.TextBox EmailMembersBody;
        protected System.Web.UI.WebControls.LinkButton DoMailingButton;
        protected System.Web.UI.WebControls.Panel MailUsersPanel;
        protected System.Web.UI.WebControls.Label MailerStatusLabel;
        protected System.Web.UI.WebControls.Panel MailerStatusPanel;
        protected System.Web.UI.WebControls.LinkButton MailerStatusButton;
        protected System.Web.UI.WebControls.LinkButton MailerStopButton;
        protected System.Web.UI.WebControls.RadioButton RoleEmailRadio;
        protected System.Web.UI.WebControls.DropDownList EmailRoleDropDown;
        protected System.Web.UI.WebControls.LinkButton DoAddCategoryButton;

        /// <summary>
        /// Set as a side effect of DropDownCategoryLoader to the position of the requested category
        /// in the table it returns. It keeps its previous value when no row matches, so it is only
        /// meaningful right after that call.
        /// </summary>
        public int intForumCatIDIndex;

        private void InitializeComponent()
        {

        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Panel visibility is reset only on the first request. On postbacks the panels keep
            // the visibility that earlier handlers set, so resetting here would undo LoadPanel.
            // The opt-in radio becomes the default audience for mailings.
            if (!Page.IsPostBack)
            {
                this.HidePanels();
                DefaultPanel.Visible = true;
                this.OptInEmailRadio.Checked = true;
            }
        }

        private void HidePanels()
        {
            this.ResultLabel.Text = "";
            // Only direct children of the AdminForm control are visited, and the type is matched
            // by its full name. A panel nested inside another control, or a subclass of Panel, is
            // left as it is. Clearing ResultLabel first means a message shows only for the action
            // that produced it.
            foreach (Control ctrl in this.Page.FindControl("AdminForm").Controls)
                if (ctrl.GetType().ToString() == "System.Web.UI.WebControls.Panel")
                    ctrl.Visible = false;
        }

        public void LoadPanel(object sender, System.EventArgs e)
        {
            // The panel-to-number map is built once and kept in a shared static holder, so later
            // requests reuse it. Only the twelve panels that need data loading are listed. A panel
            // missing from the map, such as AddCategoryPanel, is still made visible below, but its
            // lookup yields null, matches no case and opens with whatever its controls already
            // hold.
            if (Hashtables.FeatureAdminHashTable == null)
            {
                System.Collections.Hashtable ht = new System.Collections.Hashtable(26, .5f);
                ht.Add("DeleteCategoryPanel", 0);
                ht.Add("OrderCategoryPanel", 1);
                ht.Add("AddForumPanel", 2);
                ht.Add("OrderForumPanel", 3);
                ht.Add("ForumPropertyPanel", 4);
                ht.Add("ForumRolePanel", 5);
                ht.Add("DeleteRolePanel", 6);
                ht.Add("EditMemberPanel", 7);
                ht.Add("BanEmailPanel", 8);
                ht.Add("ApprovePicPanel", 9);
                ht.Add("MailUsersPanel", 10);
                ht.Add("MailerStatusPanel", 11);

                Hashtables.FeatureAdminHashTable = ht;
            }

            // Hiding must come before FindControl makes the chosen panel visible. In the other
            // order the loop would hide the panel that was just shown. The sender must be a
            // LinkButton whose command argument is the ID of a control on the page.
            this.HidePanels();

            //Check our command argument, make the panel visible
            string CommandArg = ((LinkButton)sender).CommandArgument;
            this.FindControl(CommandArg).Visible = true;


            //figure out which panel has been loaded and get it ready
            switch (Hashtables.FeatureAdminHashTable[CommandArg])
            {
                // Each case fills only the controls of its own panel. For example, a command
                // argument of OrderForumPanel looks up 3 and runs PopulateOrderForumPanel.
                case 0:
                    PopulateDeleteCategoryDropDown();
                    break;
                case 1:
                    PopulateOrderCategoryListBox();
                    break;
                case 2:
                    PopulateNewForumCategoryDropDown();
                    break;
                case 3:
                    PopulateOrderForumPanel();
                    break;
                case 4:
                    BindForumProperties();
                    break;
                case 5:
                    PopulateForumRolePanel(true);
                    break;
                case 6:
                    PopulateDeleteRoleDropDown();
                    break;
                case 7:
                    PopulateEditMember();
                    break;
                case 8:
                    PopulateEmailBan();
                    break;
                case 9:
                    PopulatePicApprove();
                    break;
                case 10:
                    PopulateEmailRoleDropDown();
                    break;
                case 11:
                    LoadMailerStatus();
                    break;
            }
        }

        //Category Methods ****************************************************************
        public void AddCategory(object sender, System.EventArgs e)
        {
            Category c = new ValvoDex.Category();
            c.Name = this.NewCategoryName.Text;
            // -2 is below the 0 that renumbering gives the first entry. If GetCategories returns
            // categories sorted by ListOrder, a new category therefore lands first: with existing
            // orders 0, 2 and 4 it becomes 0 and the others become 2, 4 and 6.
            c.ListOrder = -2;
            // A nonzero return from Create counts as success. The name box is cleared only then,
            // so a failed name stays in the box for another try.
            if (c.Create() != 0)
            {
                this.ResultLabel.Text = "Category created.";
                NewCategoryName.Text = "";
            }
            else 
                this.ResultLabel.Text = "Category creation failed.";

            // Renumbering runs whether or not creation succeeded.
            this.ReorderCategories();
        }

        private void PopulateDeleteCategoryDropDown()
        {
            // The text shows the category name and the value carries its ID, which DeleteCategory
            // parses back into an integer.
            DeleteCategoryDropDown.DataSource = Category.GetCategories(false);
            DeleteCategoryDropDown.DataTextField = "Name";
            DeleteCategoryDropDown.DataValueField = "ForumCategoryID";
            DeleteCategoryDropDown.DataBind();
        }

        public void DeleteCategory(object sender, System.EventArgs e)
        {
            // A category must be selected. The item value is the ForumCategoryID bound in
            // PopulateDeleteCategoryDropDown, and the message is set once Delete returns.
            Category c = new Category(System.Convert.ToInt32(DeleteCategoryDropDown.SelectedItem.Value));
            
            c.Delete();
            this.ResultLabel.Text = "Category deleted.";
            
            // The list is cleared and reloaded from the store so the deleted category no longer
            // appears.
            DeleteCategoryDropDown.Items.Clear();
            this.PopulateDeleteCategoryDropDown();
            
        }
        
        //Category Ordering Methods ************************************************
        private void PopulateOrderCategoryListBox()
        {
            this.OrderCategoryListBox.DataSource = Category.GetCategories(false);
            this.OrderCategoryListBox.DataTextField = "Name";
            this.OrderCategoryListBox.DataValueField = "ForumCategoryID";
            this.OrderCategoryListBox.DataBind();
        }

        /// <summary>
        /// Renumbers categories 0, 2, 4 and so on in the order GetCategories returns them. The gap
        /// of two lets OrderCategory move one item past exactly one neighbour before the next
        /// renumbering closes the gaps again. Each category is reloaded by its ID, and only its
        /// ListOrder is changed before Update.
        /// </summary>
        private void ReorderCategories()
        {
            CategoryCollection cc = Category.GetCategories(false);
            int i = 0;
            foreach (Category c in cc)
            {
                Category c2 = new Category(c.ForumCategoryID);
                c2.ListOrder = i;
                c2.Update();
                i += 2;
            }
        }

        public void OrderCategory(object sender, System.EventArgs e)
        {
            if (OrderCategoryListBox.SelectedIndex > -1)
            {
                int intSelectedID = System.Convert.ToInt32(OrderCategoryListBox.SelectedItem.Value);
                Category c = new Category(intSelectedID);
                // The button's command argument is added to the current ListOrder. For example,
                // with orders 0, 2 and 4, an argument of -3 moves the third item to 1, between the
                // first two. If the collection comes back sorted by ListOrder, renumbering then
                // gives the moved item 2 and the former middle item 4.
                c.ListOrder += System.Convert.ToInt32(((LinkButton)sender).CommandArgument);
                c.Update();

                // Renumber first, then rebind, so the list shows the new order. The moved item is
                // reselected by ID so that repeated clicks keep moving the same category, and
                // ClearSelection leaves only that item marked.
                this.ReorderCategories();
                this.PopulateOrderCategoryListBox();
                OrderCategoryListBox.ClearSelection();
                OrderCategoryListBox.Items.FindByValue(intSelectedID.ToString()).Selected = true;
            }
        }

        //Forum Methods *********************************************************************
        private void PopulateNewForumCategoryDropDown()
        {
            NewForumCategoryDropDown.DataSource = Category.GetCategories(false);
            NewForumCategoryDropDown.DataTextField = "Name";
            NewForumCategoryDropDown.DataValueField = "ForumCategoryID";
            NewForumCategoryDropDown.DataBind();
            // The No category entry, with value 0, is appended after the bound items and
            // preselected, so a new forum is uncategorized unless another category is picked. 0 is
            // the same ID that BindForumProperties shows as Uncategorized.
            NewForumCategoryDropDown.Items.Add(new ListItem("No category", "0"));
            NewForumCategoryDropDown.ClearSelection();
            NewForumCategoryDropDown.Items.FindByValue("0").Selected = true;
        }

        public void AddForum(object sender, System.EventArgs e)
        {
            Forum f = new Forum();
            f.Title = NewForumTitle.Text;
            f.Des = NewForumDes.Text;
            f.ForumCategoryID = System.Convert.ToInt32(NewForumCategoryDropDown.SelectedItem.Value);
            // As with categories, -2 places the new forum first within its category, provided
            // GetForumCollection returns forums sorted by ListOrder, before ReorderForums
            // renumbers them.
            f.ListOrder = -2;
            f.OnOffStatus= true;
            
            if (f.Create() != 0)
            {
                this.ResultLabel.Text = "Forum created.";
            
                //reorder the forums in this category
                this.ReorderForums(System.Convert.ToInt32(NewForumCategoryDropDown.SelectedItem.Value));

                // The category list is rebuilt so its selection returns to No category for the
                // next forum. The title and description boxes are emptied as well.
                this.NewForumCategoryDropDown.Items.Clear();
                this.PopulateNewForumCategoryDropDown();

                NewForumTitle.Text = "";
                NewForumDes.Text = "";
            }
            else 
                this.ResultLabel.Text = "Forum creation failed.";
        }

        /// <summary>
        /// Uses the same 0, 2, 4 renumbering as ReorderCategories, but only for one category's
        /// forums. It updates the Forum objects from the collection directly instead of reloading
        /// each one by ID.
        /// </summary>
        private void ReorderForums(int ForumCategoryID)
        {

            ValvoDex.Category cat = new ValvoDex.Category(ForumCategoryID);
            ForumCollection fc = cat.GetForumCollection(false, false);
            int i = 0;
            foreach (Forum f in fc)
            {
                f.ListOrder = i;
                f.Update();
                i += 2;
            }
        }

        //Forum Ordering Methods ************************************************
        private void PopulateOrderForumPanel()
        {
            //populate the category dropdown
            ForumOrderCategoryDropDown.DataSource = ValvoDex.Category.GetCategories(false);
            ForumOrderCategoryDropDown.DataTextField = "Name";
            ForumOrderCategoryDropDown.DataValueField = "ForumCategoryID";
            ForumOrderCategoryDropDown.DataBind();
            // The No category item, with value 0, is appended after the bound categories and
            // selected, so the forum list first shows the forums listed for that value.
            ForumOrderCategoryDropDown.Items.Add(new ListItem("No category", "0"));
            ForumOrderCategoryDropDown.Items.FindByValue("0").Selected = true;
            
            //populate the forums list box
            this.PopulateOrderForumListBox();
            
        }
        
        /// <summary>
        /// Loads the forums of whichever category is selected in ForumOrderCategoryDropDown.
        /// UpdateForumOrder and OrderForum call it again after the selection or the order changes.
        /// </summary>
        private void PopulateOrderForumListBox()
        {
            Category cat = new Category(System.Convert.ToInt32(ForumOrderCategoryDropDown.SelectedItem.Value));
            ForumOrderListBox.DataSource = cat.GetForumCollection(false, false);
            ForumOrderListBox.DataTextField = "Title";
            ForumOrderListBox.DataValueField = "ForumID";
            ForumOrderListBox.DataBind();
        }

        /// <summary>
        /// Rebinds the forum list for the category now chosen in the dropdown.
        /// </summary>
        public void UpdateForumOrder(object sender, System.EventArgs e)
        {
            this.PopulateOrderForumListBox();
        }

        public void OrderForum(object sender, System.EventArgs e)
        {
            if (ForumOrderListBox.SelectedIndex > -1)
            {
                int intSelectedID = System.Convert.ToInt32(ForumOrderListBox.SelectedItem.Value);
                
                Forum f = new Forum(intSelectedID);
                // Uses the same step-and-renumber scheme as OrderCategory. ReorderForums takes the
                // category chosen in the dropdown, which matches the moved forum because the list
                // box only shows forums from that category.
                f.ListOrder += System.Convert.ToInt32(((LinkButton)sender).CommandArgument);
                f.Update();
                
                this.ReorderForums(System.Convert.ToInt32(ForumOrderCategoryDropDown.SelectedItem.Value));

                this.PopulateOrderForumListBox();
                ForumOrderListBox.ClearSelection();
                ForumOrderListBox.Items.FindByValue(intSelectedID.ToString()).Selected = true;
            }
        }

        //Forum Properties Methods ************************************************
        private void BindForumProperties()
        {

            //need to use our own collection for formatted values
            System.Data.DataTable dt = new System.Data.DataTable();
            // Columns added without a type hold strings. The Boolean OnOffStatus and Archive
            // columns keep the raw flags, while the underscore-prefixed columns hold the On/Off
            // and Yes/No text for display.
            dt.Columns.Add("ForumID");
            dt.Columns.Add("ForumCategoryID");
            dt.Columns.Add("Title");
            dt.Columns.Add("Des");
            dt.Columns.Add("LastPostTime");
            dt.Columns.Add("LastPostName");
            dt.Columns.Add("CategoryName");
            dt.Columns.Add("OnOffStatus", System.Type.GetType("System.Boolean"));
            dt.Columns.Add("_OnOffStatus");
            dt.Columns.Add("Archive", System.Type.GetType("System.Boolean"));
            dt.Columns.Add("_Archive");

            // Each forum with a nonzero category ID loads its Category to read the name. ID 0 is
            // shown as Uncategorized without a lookup.
            foreach (Forum f in Category.GetAllForums())
            {

                System.Data.DataRow dr = dt.NewRow();
                dr["ForumID"] = f.ForumID;
                dr["ForumCategoryID"] = f.ForumCategoryID;
                if (f.ForumCategoryID == 0)
                    dr["CategoryName"] = "Uncategorized";
                else
                {
                    Category c = new Category(f.ForumCategoryID);
                    dr["CategoryName"] = c.Name;
                }

                dr["Title"] = f.Title;
                dr["Des"] = f.Des;
                dr["LastPostTime"] = f.LastPostTime;
                dr["LastPostName"] = f.LastPostName;
                dr["OnOffStatus"] = f.OnOffStatus;
                if (f.OnOffStatus)
                    dr["_OnOffStatus"] = "On";
                else
                    dr["_OnOffStatus"] = "Off";
                dr["Archive"] = f.Archive;
                if (f.Archive)
                    dr["_Archive"] = "Yes";
                else
                    dr["_Archive"] = "No";
                dt.Rows.Add(dr);
            }


            this.ForumPropertyList.DataSource = dt;
            this.ForumPropertyList.DataBind();
        }

        public void LoadForumPropertyRecord(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // EditItemIndex only takes effect on the next DataBind. Setting it to the clicked row
            // and rebinding makes the DataGrid render that row with its edit template.
            this.ForumPropertyList.EditItemIndex = e.Item.ItemIndex;
            this.BindForumProperties();
        }

        /// <summary>
        /// Builds the category choices for a dropdown: every category from GetCategories, then an
        /// Uncategorized row with ID 0 appended last. The second loop stores in intForumCatIDIndex
        /// the position of the row whose ID equals the argument. For example, with categories 5 and
        /// 7 the rows are 5, 7 and 0; passing 7 sets the index to 1 and passing 0 sets it to 2.
        /// </summary>
        protected System.Data.DataTable DropDownCategoryLoader(int ForumCategoryID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("ForumCategoryID", System.Type.GetType("System.Int32"));
            dt.Columns.Add("Name", System.Type.GetType("System.String"));

            CategoryCollection cc = Category.GetCategories(false);

            System.Data.DataRow dr;
            foreach (Category c in cc)
            {
                dr = dt.NewRow();
                dr["ForumCategoryID"] = c.ForumCategoryID;
                dr["Name"] = c.Name;
                dt.Rows.Add(dr);
            }

            dr = dt.NewRow();
            dr["ForumCategoryID"] = 0;
            dr["Name"] = "Uncategorized";
            dt.Rows.Add(dr);

            int x = 0;

            foreach (System.Data.DataRow dr1 in dt.Rows)
            {
                if (System.Convert.ToInt32(dr1["ForumCategoryID"]) == ForumCategoryID)
                    this.intForumCatIDIndex = x;
                x++;
            }

            return dt;

        }

        public void CancelForumPropertyRecord(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // -1 takes the grid out of edit mode. Whatever was typed into the row is dropped,
            // because nothing is saved.
            this.ForumPropertyList.EditItemIndex = -1;
            this.BindForumProperties();
        }

        public void UpdateForumPropertyRecord(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {

            // The grid's DataKeys give the ForumID of the edited row by its index. The edit
            // template must contain TextBoxes with the IDs Title and Des, a DropDownList with the
            // ID ForumCatID, and CheckBoxes with the IDs OnOffStatus and Archive.
            Forum f = new Forum(System.Convert.ToInt32(ForumPropertyList.DataKeys[e.Item.ItemIndex]));

            f.Title = ((TextBox)e.Item.FindControl("Title")).Text;
            f.Des = ((TextBox)e.Item.FindControl("Des")).Text;
            f.ForumCategoryID = System.Convert.ToInt32(((DropDownList)e.Item.FindControl("ForumCatID")).SelectedItem.Value);
            f.OnOffStatus = ((CheckBox)e.Item.FindControl("OnOffStatus")).Checked;
            f.Archive = ((CheckBox)e.Item.FindControl("Archive")).Checked;
            // ListOrder is not renumbered here, so a forum moved to another category keeps its old
            // ListOrder value.
            f.Update();

            // Leaving edit mode and rebinding shows the saved values in read-only form.
            this.ForumPropertyList.EditItemIndex = -1;
            this.BindForumProperties();
        }

        //Forum Role Management Section **********************************************************
        private void PopulateForumRolePanel(bool RefreshForumsAndRoles)
        {
            // With true, the forum dropdown and the full role list are rebound. With false, they
            // keep their current items and selection, and only the two role lists for the selected
            // forum are reloaded. The handlers pass false after each change so the chosen forum
            // stays selected.
            if (RefreshForumsAndRoles)
            {
                ForumRoleSelectDropDown.DataSource = ValvoDex.Category.GetAllForums();
                ForumRoleSelectDropDown.DataTextField = "Title";
                ForumRoleSelectDropDown.DataValueField = "ForumID";
                ForumRoleSelectDropDown.DataBind();

                AllForumRoles.DataSource = Roles.GetAllRoles();
                AllForumRoles.DataTextField = "Role";
                AllForumRoles.DataValueField = "RoleID";
                AllForumRoles.DataBind();
            }

            // A forum must be selected. These two lists set no text or value field, so
            // DeleteForumRole finds a role's ID from the item text with Roles.GetRoleID rather
            // than from an item value.
            PrivateForumRoles.DataSource = Roles.ForumPrivateRoles(Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value));
            PrivateForumRoles.DataBind();

            PostForumRoles.DataSource = Roles.ForumPostRoles(Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value));
            PostForumRoles.DataBind();
        }

        public void RefreshForumRolePanel(object sender, System.EventArgs e)
        {
            this.PopulateForumRolePanel(false);
        }

        public void AddForumRole(object sender, System.EventArgs e)
        {
            // A role must be picked in AllForumRoles. The command argument Private or Post decides
            // which list the role joins; any other value adds nothing and only refreshes the
            // lists.
            if (AllForumRoles.SelectedIndex != -1)
            {
                if (((LinkButton)sender).CommandArgument == "Private")
                    Roles.AddForumPrivateRole(
                        Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value),
                        Convert.ToInt32(AllForumRoles.SelectedItem.Value));

                if (((LinkButton)sender).CommandArgument == "Post")
                    Roles.AddForumPostRole(
                        Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value),
                        Convert.ToInt32(AllForumRoles.SelectedItem.Value));

                this.PopulateForumRolePanel(false);
            }
        }

        public void DeleteForumRole(object sender, System.EventArgs e)
        {
            // Each condition checks its own list's selection, so the Private button removes only
            // from the private list and the Post button only from the post list. The lists are
            // refreshed in every case.
            if (((LinkButton)sender).CommandArgument == "Private" && PrivateForumRoles.SelectedIndex != -1)
                Roles.DeleteForumPrivateRole(
                    Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value),
                    Roles.GetRoleID(PrivateForumRoles.SelectedItem.Text));

            if (((LinkButton)sender).CommandArgument == "Post" && PostForumRoles.SelectedIndex != -1)
                Roles.DeleteForumPostRole(
                    Convert.ToInt32(ForumRoleSelectDropDown.SelectedItem.Value),
                    Roles.GetRoleID(PostForumRoles.SelectedItem.Text));

            this.PopulateForumRolePanel(false);
        }

        //Role Management Section **************************************************************
        public void AddRole(object sender, System.EventArgs e)
        {
            // An empty name is ignored, with no message. No role list is rebound here; the new
            // role shows the next time a role panel is loaded.
            if (this.NewRoleTextBox.Text != "")
            {
                Roles.CreateNewRole(this.NewRoleTextBox.Text);
                this.NewRoleTextBox.Text = "";
                this.ResultLabel.Text = "Role added.";
            }
        }

        public void DeleteRole(object sender, System.EventArgs e)
        {
            if (DeleteRoleDropDown.SelectedIndex != -1)
            {
                // The role is removed by its name, which is the item text, not by its RoleID
                // value. The dropdown is then rebound from the store.
                Roles.DeleteRole(this.DeleteRoleDropDown.SelectedItem.Text);
                this.ResultLabel.Text = "Role deleted.";
                this.PopulateDeleteRoleDropDown();
            }
        }

        private void PopulateDeleteRoleDropDown()
        {
            DeleteRoleDropDown.DataSource = Roles.GetAllRoles();
            DeleteRoleDropDown.DataTextField = "Role";
            DeleteRoleDropDown.DataValueField = "RoleID";
            DeleteRoleDropDown.DataBind();
        }

        //Member Edit Section ***************************************************************
        private void PopulateEditMember()
        {
            // Resets the member panel to its search view: the search controls are shown, the
            // detail form is hidden, name search is chosen, and the old results and text are
            // cleared. Saving and deleting also return here.
            EditMemberSearch.Visible = true;
            EditMemberDetail.Visible = false;
            NameRadio.Checked = true;
            MemberSearchList.Items.Clear();
            MemberSearchText.Text = "";
        }

        public void DoMemberSearch(object sender, System.EventArgs e)
        {
            if (MemberSearchText.Text != "")
            {
                // Name search takes precedence, then role search. When neither radio is checked,
                // the text is searched as an email. An empty search box leaves the previous
                // results in place.
                if (NameRadio.Checked)
                    MemberSearchList.DataSource = People.SearchPeopleByName(MemberSearchText.Text);
                else if (RoleRadio.Checked)
                    MemberSearchList.DataSource = People.SearchPeopleByRole(MemberSearchText.Text);
                else
                    MemberSearchList.DataSource = People.SearchPeopleByEmail(MemberSearchText.Text);
                MemberSearchList.DataTextField = "Name";
                MemberSearchList.DataValueField = "PeopleID";
                MemberSearchList.DataBind();
            }
        }

        public void DoLoadMemberEdit(object sender, System.EventArgs e)
        {
            // With no result selected, the search view stays as it was.
            if (MemberSearchList.SelectedItem == null)
                return;

            EditMemberSearch.Visible = false;
            EditMemberDetail.Visible = true;
            // The member is loaded from the selected result's PeopleID value. Every field of the
            // detail form, the password included, is copied from it, so a later save writes back
            // exactly what is shown.
            People p = new People(Convert.ToInt32(MemberSearchList.SelectedItem.Value));

            EditName.Text = p.Name;
            EditEmail.Text = p.Email;
            EditPassword.Text = p.Password;
            EditSig.Text = p.Sig;
            EditLoc.Text = p.Loc;
            EditDOB.Text = p.DOB;
            EditAIM.Text = p.AIM;
            EditICQ.Text = p.ICQ;
            EditYahooMessenger.Text = p.YahooMessenger;
            EditMSNMessenger.Text = p.MSNMessenger;
            EditWeb.Text = p.Web;
            EditMailingListCheckBox.Checked = p.List;
            EditPlainTextCheckBox.Checked = p.PlainText;
            EditShowDetailCheckBox.Checked = p.ShowDetail;
            EditTimeZoneDropDown.ClearSelection();
            // The time zone dropdown must hold an item whose value equals the member's TimeZone in
            // string form. ClearSelection first leaves only that item selected.
            EditTimeZoneDropDown.Items.FindByValue(p.TimeZone.ToString()).Selected = true;
            EditDaylightSavingsCheckBox.Checked = p.DaylightSavings;
            EditQuotaPosts.Text = p.QuotaPosts.ToString();
            EditQuotaDays.Text = p.QuotaDays.ToString();

            //populate the checkbox roles list
            EditMemberRoles.Items.Clear();
            EditMemberRoles.DataSource = Roles.GetAllRoles();
            EditMemberRoles.DataTextField = "Role";
            EditMemberRoles.DataValueField = "RoleID";
            EditMemberRoles.DataBind();
            // Every role is listed, and each role the member is in, checked through IsInRole by
            // name, is ticked.
            foreach (ListItem li in EditMemberRoles.Items)
                if (p.IsInRole(li.Text))
                    li.Selected = true;
        }

        public void SavePeopleEdit(object sender, System.EventArgs e)
        {
            // The member ID is read from MemberSearchList's selection, the same item
            // DoLoadMemberEdit loaded. Both quota boxes must hold whole numbers, or
            // Convert.ToInt32 throws before anything is saved.
            People p = new People(Convert.ToInt32(MemberSearchList.SelectedItem.Value));
            p.Name = EditName.Text;
            p.Email = EditEmail.Text;
            p.Password = EditPassword.Text;
            p.Sig = EditSig.Text;
            p.Loc = EditLoc.Text;
            p.DOB = EditDOB.Text;
            p.AIM = EditAIM.Text;
            p.ICQ = EditICQ.Text;
            p.YahooMessenger = EditYahooMessenger.Text;
            p.MSNMessenger = EditMSNMessenger.Text;
            p.Web = EditWeb.Text;
            p.List = EditMailingListCheckBox.Checked;
            p.PlainText = EditPlainTextCheckBox.Checked;
            p.ShowDetail = EditShowDetailCheckBox.Checked;
            // The value is parsed as a double using the current culture. For example, "5.5" gives
            // 5.5 under a culture that uses a dot as the decimal separator.
            p.TimeZone = Convert.ToDouble(EditTimeZoneDropDown.SelectedItem.Value);
            p.DaylightSavings = EditDaylightSavingsCheckBox.Checked;
            p.QuotaPosts = Convert.ToInt32(EditQuotaPosts.Text);
            p.QuotaDays = Convert.ToInt32(EditQuotaDays.Text);
            
            p.Update(false);

            // Roles are replaced rather than merged: all are removed, then each ticked box adds
            // its RoleID back, so unticking a box drops that role. For example, a member in roles
            // 1 and 3 saved with only 3 ticked ends up in role 3 alone.
            p.DeleteRoles();
            foreach (ListItem li in this.EditMemberRoles.Items)
            {
                if (li.Selected)
                    p.AddRole(Convert.ToInt32(li.Value));
            }

            // Returns to the search view with the results cleared.
            PopulateEditMember();
        }

        public void DeleteMember(object sender, System.EventArgs e)
        {
            // Deletes the member selected in the search results, then resets the panel to the
            // search view.
            People p = new People(Convert.ToInt32(MemberSearchList.SelectedItem.Value));
            p.Delete();
            PopulateEditMember();
        }

        //Ban Email Section *****************************************************************
        private void PopulateEmailBan()
        {
            // The ban list binds with no text field, and DeleteEmailBan passes the selected item's
            // text back, so an entry is identified by its display text. Repopulating also empties
            // the new-address box.
            BanEmailList.DataSource = People.GetEmailBanList();
            BanEmailList.DataBind();
            NewBanEmail.Text = "";
        }

        public void AddEmailBan(object sender, System.EventArgs e)
        {
            // The box text is passed as typed, and the list is reloaded so the new entry appears.
            People.AddEmailBan(NewBanEmail.Text);
            PopulateEmailBan();
        }

        public void DeleteEmailBan(object sender, System.EventArgs e)
        {
            if (BanEmailList.SelectedIndex != -1)
            {
                People.DeleteEmailBan(this.BanEmailList.SelectedItem.Text);
                PopulateEmailBan();
            }           
        }

        //Photo Approval Section ***********************************************
        private void PopulatePicApprove()
        {
            ApprovePhotosDataList.DataSource = People.SearchPeopleByUnapprovedPic();
            // Using PeopleID as the data key lets ProcessPhoto map the clicked row back to a
            // member.
            ApprovePhotosDataList.DataKeyField = "PeopleID";
            ApprovePhotosDataList.DataBind();
        }

        public void ProcessPhoto(object sender, System.Web.UI.WebControls.DataListCommandEventArgs e)
        {
            // The key is unboxed with a cast, so it must be stored as an int. A loaded PeopleID of
            // 0 counts as no member, and nothing is saved. Approve sets PicApprove; Reject clears
            // both PicApprove and Photo; any other command name saves the member unchanged.
            int id = (int)ApprovePhotosDataList.DataKeys[e.Item.ItemIndex];
            People p = new People(id);
            if (p.PeopleID != 0)
            {
                if (e.CommandName == "Approve")
                    p.PicApprove = true;
                if (e.CommandName == "Reject")
                {
                    p.PicApprove = false;
                    p.Photo = false;
                }
                p.Update(false);
            }
            // The list is rebound after every command so it shows the saved state.
            PopulatePicApprove();
        }

        //Mailer Section *****************************************************
        public void PopulateEmailRoleDropDown()
        {
            // No value field is set, so DoMailing picks the role by the item text.
            EmailRoleDropDown.DataSource = Roles.GetAllRoles();
            EmailRoleDropDown.DataTextField = "Role";
            EmailRoleDropDown.DataBind();
        }
        
        public void DoMailing(object sender, System.EventArgs e)
        {
            // A new mailing starts only when the status holds Complete or STOPPED, the words
            // ThreadedMailer writes when it finishes. Any other status, such as the in-progress or
            // Stopping... text, refuses the request. The status entry must already exist in
            // Application state, since ToString is called on it.
            if (Application["MailerStatus"].ToString().IndexOf("Complete") > -1 || Application["MailerStatus"].ToString().IndexOf("STOPPED") > -1)
            {
                // The All radio wins over the Role radio. If neither is checked, only opted-in
                // members are mailed.
                if (this.AllEmailRadio.Checked)
                    Application["MailerPeopleArray"] = People.GetAllPeople();
                else if (this.RoleEmailRadio.Checked)
                    Application["MailerPeopleArray"] = People.SearchPeopleByRole(this.EmailRoleDropDown.SelectedItem.Text);
                else
                    Application["MailerPeopleArray"] = People.SearchPeopleByOptIn();

                // The background thread reads its recipients, subject and body from Application
                // state rather than from this page's controls. The status is set to in progress
                // before the thread starts, so a second request that arrives meanwhile is refused.
                Application["MailerBody"] = EmailMembersBody.Text;
                Application["MailerSubject"] = EmailMembersSubject.Text;
                Application["MailerStatus"] = "Mailing in progress...";
                System.Threading.ThreadStart t = new System.Threading.ThreadStart(ThreadedMailer);
                System.Threading.Thread t1 = new System.Threading.Thread(t);
                t1.Start();
                // The page switches to the status panel at once. The label shows the status at
                // this moment, which may not yet reflect any delivery.
                this.HidePanels();
                this.MailerStatusPanel.Visible = true;
                this.LoadMailerStatus();
                this.EmailMembersBody.Text = "";
                this.EmailMembersSubject.Text = "";
            }
            else
            {
                this.HidePanels();
                this.MailerStatusPanel.Visible = true;
                this.MailerStatusLabel.Text = "There is already a mailing in progress.";
            }
        }

        /// <summary>
        /// Runs on its own thread and walks the recipient collection stored by DoMailing. Before
        /// each message it checks for the Stopping... status written by StopMailer and leaves the
        /// loop if it finds it, so a stop takes effect before the next recipient rather than during
        /// a send.
        /// </summary>
        public void ThreadedMailer()
        {
            Application["MailerStatus"] = "Mailing in progress...";
            PeopleCollection pc = (PeopleCollection)Application["MailerPeopleArray"];
            int cnt = 0;
            foreach (People p in pc)
            {
                if (Application["MailerStatus"].ToString() == "Stopping...")
                {
                    break;
                }
                else
                {
                    try
                    {
                        // The status is written before each send with the count so far. For
                        // example, it reads "3 of 10 delivered" while the fourth message is going
                        // out.
                        Application["MailerStatus"] = cnt.ToString() + " of " + pc.Count.ToString() + " delivered at UTC " + DateTime.UtcNow.ToString();
                        System.Web.Mail.MailMessage msg = new System.Web.Mail.MailMessage();
                        msg.To = p.Email;
                        msg.From = ConfigurationSettings.AppSettings["ValvoDexMailerAddress"];
                        msg.Subject = Application["MailerSubject"].ToString();
                        // The body is the admin's text, then the configured signature, then a link
                        // built from the site URL, the host page, and the member's PeopleID and
                        // AuthorizationKey as query values.
                        msg.Body = Application["MailerBody"].ToString() +
                            "\r\n\r\n" + ConfigurationSettings.AppSettings["ValvoDexEmailSignature"] +
                            "\r\n\r\nGo here to delete your account of opt-out of future mailings:\r\n" +
                            ConfigurationSettings.AppSettings["ValvoDexUIWebSiteUrl"] + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=login&p=" + p.PeopleID.ToString() + "&c=" + p.AuthorizationKey.ToString();
                        System.Web.Mail.SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["ValvoDexSmtpServer"];
                        System.Web.Mail.SmtpMail.Send(msg);
                        // cnt rises only after Send returns. A failed send skips the increment,
                        // stores the exception text under MailerError (replacing any earlier
                        // error) and moves on to the next member.
                        cnt++;
                    }
                    catch (Exception ex)
                    {
                        Application["MailerError"] = ex.ToString();
                    }
                }
            }
            // The final status contains STOPPED or Complete, the words DoMailing checks before
            // allowing the next run. A stop requested after the last message was sent still
            // reports STOPPED. The recipient collection is released afterwards.
            if (Application["MailerStatus"].ToString() == "Stopping...")
                Application["MailerStatus"] = "Mailing STOPPED at UTC " + DateTime.UtcNow.ToString() + ". " + cnt.ToString() + " messages delivered.";
            else
                Application["MailerStatus"] = "Mailing Complete at UTC " + DateTime.UtcNow.ToString() + ". " + cnt.ToString() + " messages delivered.";
            Application["MailerPeopleArray"] = null;
        }

        private void LoadMailerStatus()
        {
            // Shows the status string as it stands on this request. The label does not refresh by
            // itself, so progress appears only when the panel is loaded again.
            MailerStatusLabel.Text = Application["MailerStatus"].ToString();
        }

        public void StopMailer(object sender, System.EventArgs e)
        {
            // Only writes the flag. ThreadedMailer sees it before its next message and then writes
            // the final STOPPED status, so the label shows Stopping... until then.
            Application["MailerStatus"] = "Stopping...";
            this.LoadMailerStatus();
        }

    }
}
