/*
 * Reads the license configuration to choose the window title and the controls the main
 * ViewController shows. It also opens a Graph connection through Aspose.Email and builds the
 * AppKit data sources and delegates for a flat file list, a folder tree with checkboxes and a
 * table of per-file counts. Each table pairs a data source that owns a list with a delegate that
 * reads rows from that same list, so both must share one instance. In the folder tree, a null item
 * stands for the level above a single root Node. A checkbox click rewrites Node.State on the
 * clicked node and its descendants, then reloads the outline so every row is redrawn from those
 * states.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Aspose.Email.Clients.Graph;
using Foundation;
using AppKit;

namespace AppleMail
{
    //---------------------------------------------------------------
    //
    //---------------------------------------------------------------
    public partial class ViewController : NSViewController
    {
        //---------------------------------------------------------------
        //
        //---------------------------------------------------------------
        private void ApplyLicenseSettings(object s, EventArgs e)
        {
            // The activation control starts hidden. Only the final fallback branch shows it again,
            // so it stays hidden for both recognised product types.
            ActLic.Hidden = true;
            // The product type, email and license text are written by ref straight into shared
            // ConstantsDll fields. A non-zero return is treated as a failed read, and the product
            // type falls back to "1".
            if (Constants.class1Obj.ReadLicFromConfigFile(ref ConstantsDll.strProdTypeG, ref ConstantsDll.strEmailG, ref ConstantsDll.strLicG) != 0)
            {
                ConstantsDll.strProdTypeG = "1";
                strProductType = "1";                
            }
            // The local product type is always re-read from the shared field, so after a failed
            // read it becomes the fallback "1" assigned just above.
            strProductType = ConstantsDll.strProdTypeG;
            // Only the exact strings ConstantsDll.SixTwo and ConstantsDll.SixThree count as
            // licensed editions. Any other value, including the fallback "1", reaches the demo
            // branch.
            if (strProductType == ConstantsDll.SixTwo)
            {
                ActLic.Enabled = false;
                ActLic.Hidden = true;

                SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);

                // This edition shows only the second export-type popup and hides the other two. It
                // also hides the extra option controls further down.
                Tab4PopupExportType.Hidden = true;
                Tab4PopupExportType1.Hidden = false;
                Tab4PopupExportType2.Hidden = true;

                ECCheck.Hidden = true;
                Tab4PdfAttFlag.Hidden = true;
                AdminCheck.Hidden = true;
                Tab4DefaultFolder.Hidden = true;
                // The first entry of the only visible export popup is selected, so an export type
                // is chosen without any user input.
                Tab4PopupExportType1.SelectItem(0);
            }
            else if (strProductType == ConstantsDll.SixThree)
            {
                // This edition changes only the activation control and the title, so every Tab4
                // control keeps whatever visibility the designer gave it.
                ActLic.Enabled = false;
                ActLic.Hidden = true;

                SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
            }
            else
            {
                // The unlicensed case shows and enables the activation control, so the user has a
                // way to enter a license.
                ActLic.Enabled = true;
                ActLic.Hidden = false;
                SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
            }
        }

        //*******************************************************************

        //---------------------------------------------------------------
        //
        //---------------------------------------------------------------
        public delegate void RefreshNode();
        //---------------------------------------------------------------
        //
        //---------------------------------------------------------------
        public delegate void UpdateTab4Status();

        //---------------------------------------------------------------
        //
        //---------------------------------------------------------------
        public delegate void getDir(String dir, ref long Pid, Node nn);


        //---------------------------------------------------------------
        //
        //---------------------------------------------------------------
        private async Task<int> TaskOfTResult_MethodAsync()
        {
            // The method is marked async but contains no await, so it runs to completion
            // synchronously and hands back an already finished task. The result is 0 on success
            // and 1 on any failure.
            int iRet;
            try
            {
                // The tenant, client and secret come from shared ConstantsDll values. The user id
                // is left empty because the client below targets the signed-in resource.
                AccessParameters obj = new AccessParameters
                {
                    TenantId = ConstantsDll.DataTypeKey,
                    ClientId = ConstantsDll.DataCategoryKey,
                    ClientSecret = ConstantsDll.TaskCategoryKey,
                    UserId = ""
                };

                // The shared status field is reset to 0 before the connection attempt. This method
                // never writes any other value to it.
                ConstantsDll.iAsyncThreadRet = 0;

                try
                {
                    // The token provider and the client are stored in shared ConstantsDll fields,
                    // so other code can reuse this connection after a successful run.
                    ConstantsDll.tokenProviderTar = new GraphTokenProviderTar(obj);
                    ConstantsDll.clientTar = GraphClient.GetClient(ConstantsDll.tokenProviderTar, obj.TenantId);

                    try
                    {
                        // The resource is set to Me with an empty ResourceId, so the folder
                        // listing runs against the account the token belongs to.
                        ConstantsDll.clientTar.Resource = Aspose.Email.Clients.Graph.ResourceType.Me;
                        ConstantsDll.clientTar.ResourceId = "";

                        // The listed folders are thrown away. The call only serves to prove that
                        // the token and client work, and any exception it raises makes the method
                        // return 1.
                        ConstantsDll.clientTar.ListFolders();
                    }
                    catch (Exception ec)
                    {
                        // The inner and outer handlers log with different tags, VC.T1EL1.02 and
                        // VC.T1EL1.01. The tag tells whether the listing failed or the client
                        // setup itself failed.
                        string strErr = $"{ec} exception caught";
                        Log.WriteErrorLog(" " + strErr + " in VC.T1EL1.02");
                        return 1;
                    }

                    
                }
                catch(Exception e)
                {
                    string strErr = $"{e} exception caught";
                    Log.WriteErrorLog(" " + strErr + " in VC.T1EL1.01");
                    return 1;
                }

                // This point is reached only if no exception escaped the folder listing.
                iRet = 0;
                // Indicate success.
            }
            catch (Exception ex)
            {
                // This rethrows without wrapping. Exceptions raised while building the access
                // parameters therefore reach the caller through the task, instead of becoming a
                // return code.
                throw;
            }
            return iRet;
        }
    }

    //---------------------------------------------------------------
    //
    //---------------------------------------------------------------
    public class Tab1Table
    {
        //---------------------------------------------------------------
        //
        public string Title { get; set; } = "";

        //---------------------------------------------------------------
        //
        public Tab1Table()
        {
        }

        //---------------------------------------------------------------
        //
        public Tab1Table(string title)
        {
            this.Title = title;
        }
    }

    //---------------------------------------------------------------
    //
    //---------------------------------------------------------------
    public class Tab1TableDataSource : NSTableViewDataSource
    {
        //---------------------------------------------------------------
        //
        public List<Tab1Table> Tab1TableList = new List<Tab1Table>();

        //---------------------------------------------------------------
        //
        public Tab1TableDataSource()
        {

        }

        //---------------------------------------------------------------
        //
        public override nint GetRowCount(NSTableView tableView)
        {
            // The row count is exactly the list size. GetViewForItem in Tab1TableDelegate indexes
            // this same list by row, so the delegate must be built with this data source instance.
            return Tab1TableList.Count;
        }
    }

    //---------------------------------------------------------------
    //
    //---------------------------------------------------------------
    public class Tab1TableDelegate : NSTableViewDelegate
    {
        //---------------------------------------------------------------
        //
        private const string CellIdentifier = "ProdCell";
        /// <summary>
        /// This stays null when the parameterless constructor is used. In that case GetViewForItem
        /// cannot fill the "Files/ Folders" column.
        /// </summary>
        private Tab1TableDataSource DataSource;

        //---------------------------------------------------------------
        //
        public Tab1TableDelegate()
        {

        }

        //---------------------------------------------------------------
        //
        public Tab1TableDelegate(Tab1TableDataSource datasource)
        {
            this.DataSource = datasource;
        }

        //---------------------------------------------------------------
        //
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }

        //---------------------------------------------------------------
        //
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The table is first asked to recycle a view registered under "ProdCell". A new view
            // is built only when nothing is available to reuse.
            var view = (NSTextField)tableView.MakeView(CellIdentifier, this);

            if (view == null)
            {
                view = new NSTextField();
                // The new field is tagged with the same identifier so that later calls to MakeView
                // can hand it back for reuse.
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = ConstantsDll.SixSix;
                view.Selectable = ConstantsDll.SixSix;
                view.Editable = ConstantsDll.SixSix;
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }
            // Only the column titled exactly "Files/ Folders" gets text. Views in any other column
            // are returned without a value being set.
            if (tableColumn.Title == "Files/ Folders")
            {
                // The row number is cast to int to index the list. A row at or beyond
                // Tab1TableList.Count throws here, so the list must not shrink without the table
                // being reloaded.
                view.StringValue = this.DataSource.Tab1TableList[(int)row].Title;
                view.ToolTip = this.DataSource.Tab1TableList[(int)row].Title;
            }
            return view;
        }
    }

    //---------------------------------------------------------------
    //
    public class FolderTreeDataSource : NSOutlineViewDataSource
    {
        //---------------------------------------------------------------
        //
        protected Node tdsNode;

        //---------------------------------------------------------------
        //
        public FolderTreeDataSource()
        {
        }

        //---------------------------------------------------------------
        //
        public FolderTreeDataSource(Node tmpNode)
        {
            tdsNode = tmpNode;
        }

        //---------------------------------------------------------------
        //
        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            nint iRet;
            try
            {
                // A null item means the outline is asking about its top level. That level always
                // holds exactly one child, the root node.
                if (item == null)
                {
                    iRet = 1;
                }
                else
                {
                    // Items that are not Node instances report 0 children, so the outline treats
                    // them as leaves.
                    Node model = item as Node;
                    if (model != null)
                    {
                        // Children are counted from NodeList. GetChild indexes the same NodeList,
                        // so the two stay in step.
                        iRet = model.NodeList.Count;
                    }
                    else
                    {
                        iRet = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TDS.GetChildrenCount");
                // On an exception the count falls back to 0, so the outline shows nothing below
                // that item instead of failing.
                iRet = 0;
            }
            return iRet;
        }

        //---------------------------------------------------------------
        //
        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            try
            {
                if (item != null)
                {
                    Node model = item as Node;
                    if (model != null)
                    {
                        return model.HasChildren;
                    }
                    else
                    {
                        return false;
                    }
                }
                // A null item stands for the top level. Its expandability comes from the root node
                // itself.
                return tdsNode.HasChildren;
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TDS.ItemExpandable");
                return false;
            }
        }

        //---------------------------------------------------------------
        //
        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            NSObject iRet;
            try
            {
                if (item == null)
                {
                    // Null asks for the value at the top level, and the root's Name is what gets
                    // returned.
                    iRet = (NSString)tdsNode.Name;
                }
                else
                {
                    Node model = item as Node;
                    if (model != null)
                    {
                        iRet = (NSString)model.Name;
                    }
                    else
                    {
                        // Non-Node items get an empty string rather than null, so the outline
                        // always receives an object.
                        iRet = new NSString();
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TDS.GetObjectValue");
                // The exception path falls back to the root's name. That is the same value the
                // null case returns.
                iRet = (NSString)tdsNode.Name;
            }

            return iRet;
        }

        //---------------------------------------------------------------
        //
        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            try
            {
                if (item == null)
                {
                    // Index 0 under the top level is the root. This matches GetChildrenCount
                    // returning 1 for a null item.
                    return tdsNode;
                }
                // For a non-Node item, or an index past the end of NodeList, this throws. The
                // catch then returns the root instead.
                return (item as Node).NodeList[(int)childIndex];
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TDS.GetChild");
                return tdsNode;
            }
        }
    }

    //---------------------------------------------------------------
    //
    public class FolderTreeDelegate : NSOutlineViewDelegate
    {
        //---------------------------------------------------------------
        //
        public FolderTreeDelegate()
        {

        }

        //---------------------------------------------------------------
        //
        public FolderTreeDelegate(FolderTreeDataSource datasource)
        {            
        }

        //---------------------------------------------------------------
        //
        public void ShowAllParent(Node node, int state)
        {
            // The walk starts at the given node itself and then climbs Parent links until it
            // reaches a null parent. Every node on that path gets a new State.
            try
            {
                if (node == null)
                {
                    return;
                }
                if (node != null)
                {
                    // A node takes the requested state only when CheckChildCheckBoxState returns
                    // TenOneOne. Otherwise it is set to ConstantsDll.TenOneSix. For example, a
                    // parent whose children disagree gets TenOneSix.
                    if (CheckChildCheckBoxState(node, state) == ConstantsDll.TenOneOne)
                        node.State = state;
                    else
                        node.State = ConstantsDll.TenOneSix;
                    
                    // Recursion moves one level up per call. The depth therefore equals the number
                    // of ancestors, and the walk stops through the null check at the top.
                    ShowAllParent(node.Parent, state);
                }
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.ShowAllParent");
            }        
        }

        //---------------------------------------------------------------
        //
        public int CheckChildCheckBoxState(Node node, int state)
        {
            try
            {
                int iChildState;
                // The result starts as TenOneOne, meaning every child matches. It drops to
                // NineEight at the first child whose State differs from the requested state.
                int iALLCheckState = ConstantsDll.TenOneOne;
                int iParCheckState = ConstantsDll.NineEight;

                iChildState = state;

                // A node without children keeps the starting TenOneOne. Leaves therefore always
                // accept the requested state in ShowAllParent.
                if (node.HasChildren == true)
                {
                    foreach (Node child in node.leaf)
                    {
                        if (iChildState != child.State)
                        {
                            iALLCheckState = ConstantsDll.NineEight;
                            break;
                        }
                    }

                    // The second pass runs only when every child matched and the node's Flag1
                    // equals NineEight. In every other case the first pass's answer stands.
                    if ((iALLCheckState == ConstantsDll.TenOneOne) && (node.Flag1 == ConstantsDll.NineEight))
                    {
                        // Each child's state is folded into iParCheckState with bitwise AND.
                        // Children in state NineNine contribute NineEight, and all others
                        // contribute TenOneOne.
                        foreach (Node child in node.leaf)
                        {
                            if (child.State == ConstantsDll.NineNine)
                            {
                                iParCheckState &= ConstantsDll.NineEight;
                            }
                            else
                            {
                                iParCheckState &= ConstantsDll.TenOneOne;
                            }
                        }

                        // A folded value equal to NineEight is reported as TenOneOne. Any other
                        // value is reported as NineEight.
                        if (iParCheckState == ConstantsDll.NineEight)
                        {
                            iALLCheckState = ConstantsDll.TenOneOne;
                        }
                        else
                        {
                            iALLCheckState = ConstantsDll.NineEight;
                        }
                    }
                }
                return iALLCheckState;
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.CheckChildCheckBoxState");
                // On an exception this returns 0. ShowAllParent compares that with TenOneOne like
                // any other result.
                return 0;
            }
            
        }

        //---------------------------------------------------------------
        //
        public void ShowAllNodes(Node node, int state)
        {
            try
            {
                // Only the descendants are changed, through leaf. The node passed in keeps its own
                // State, so callers set that first.
                if (node.HasChildren)
                {
                    foreach (Node child in node.leaf)
                    {
                        // Each child gets the state before the recursion moves down into it. The
                        // whole subtree ends up uniform, depth first.
                        child.State = state;
                        ShowAllNodes(child, state);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.ShowAllNodes");
            }
        }

        //---------------------------------------------------------------
        //
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            Node NodeObj;
            try
            {
                // The cast throws for a non-Node item, which lands in the outer catch.
                NodeObj = (Node)item;
                // A fresh cell view is built on every call, with no reuse through MakeView. Every
                // ReloadData therefore recreates all visible rows with their checkboxes and
                // handlers.
                NSTableCellView view = new NSTableCellView();
                // The text field, checkbox and image view are placed at fixed frames taken from
                // ConstantsDll, so they sit side by side inside each row.
                view.TextField = new NSTextField(new CoreGraphics.CGRect(ConstantsDll.TenOne, ConstantsDll.TenOneOne, ConstantsDll.TenOneTwo, ConstantsDll.TenOneThree));
                view.AddSubview(view.TextField);

                view.TextField.BackgroundColor = NSColor.Clear;
                view.TextField.Bordered = ConstantsDll.SixSix;
                view.TextField.Editable = ConstantsDll.SixSix;
                view.TextField.Selectable = ConstantsDll.SixSix;

                view.TextField.StringValue = NodeObj.DisplayName;
                view.TextField.ToolTip = NodeObj.DisplayName;
                view.TextField.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
                NSButton cb = new NSButton(new CoreGraphics.CGRect(ConstantsDll.TenOneFour, ConstantsDll.TenOneOne, ConstantsDll.TenOneThree, ConstantsDll.TenOneThree));
                view.AddSubview(cb);
                cb.SetButtonType(NSButtonType.Switch);
                // Mixed state is allowed so the checkbox can display a State of 3 coming from
                // GetNodeObjState.
                cb.AllowsMixedState = true;
                // The checkbox is drawn from the node's stored State. Because the click handler
                // reloads the outline, this line is what makes the checkbox reflect the new state.
                cb.State = GetNodeObjState(NodeObj);

                try
                {                    
                    // The lambda captures this row's NodeObj and outlineView. Each click therefore
                    // changes the model node, not just the button, and senderButton is not read.
                    cb.Activated += (sender, e) =>
                    {
                        NSButton senderButton = (NSButton)sender;
                        // This branch covers parent nodes whose Flag1 equals NineEight. The else
                        // branch makes the same state changes and the same subtree update.
                        if (NodeObj.HasChildren && (NodeObj.Flag1 == ConstantsDll.NineEight))
                        {
                            // NineEight and NineNine swap on each click. Any other State, such as
                            // a mixed value, is reset to NineEight.
                            if (NodeObj.State == ConstantsDll.NineEight)
                            {
                                NodeObj.State = ConstantsDll.NineNine;
                                ShowAllNodes(NodeObj, NodeObj.State);
                            }
                            else if (NodeObj.State == ConstantsDll.NineNine)
                            {
                                NodeObj.State = ConstantsDll.NineEight;
                                ShowAllNodes(NodeObj, ConstantsDll.NineEight);
                            }
                            else
                            {
                                NodeObj.State = ConstantsDll.NineEight;
                                ShowAllNodes(NodeObj, NodeObj.State);
                            }
                            // Reloading rebuilds every row through GetView, which redraws each
                            // checkbox from its node's updated State.
                            outlineView.ReloadData();
                        }
                        else
                        {
                            if (NodeObj.State == ConstantsDll.NineEight)
                            {
                                NodeObj.State = ConstantsDll.NineNine;
                            }
                            else if (NodeObj.State == ConstantsDll.NineNine)
                            {
                                NodeObj.State = ConstantsDll.NineEight;
                            }
                            else
                            {
                                NodeObj.State = ConstantsDll.NineEight;
                            }
                            // The new state is pushed down to every descendant, so a single click
                            // checks or unchecks a whole branch.
                            ShowAllNodes(NodeObj, NodeObj.State);
                            outlineView.ReloadData();
                        }
                    };
                }
                catch(Exception ex)
                {
                    string strErr = $"{ex} exception caught";
                    Log.WriteErrorLog(" " + strErr + " in T2TD.GV.001");
                }

                view.ImageView = new NSImageView(new CoreGraphics.CGRect(ConstantsDll.TenOneFive, ConstantsDll.TenOneOne, ConstantsDll.TenOneThree, ConstantsDll.TenOneThree));
                view.AddSubview(view.ImageView);
                // ConstantsDll.SevenZero is the fallback image name when no test below matches.
                string strImageNam = ConstantsDll.SevenZero;
                // Icons are chosen only for the column titled "Files". In any other column the
                // image view stays empty.
                if (tableColumn.Title == "Files")
                {
                    // The name is lowercased and trimmed before each substring test. The tests are
                    // checked in order and the first match wins, so moving a branch can change the
                    // icon picked for names that match several tests.
                    if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenOne) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenTwo) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenThree) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenFour) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenFive) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenSix))
                    {
                        strImageNam = ConstantsDll.SevenSeven;                    
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenEight) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SevenNine))
                    {
                        strImageNam = ConstantsDll.EightZero;
                    }
                    else if ((NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.EightOne) || NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.EightTwo)) && (NodeObj.FileIndex == 1))
                    {
                        // From here on, each name test also requires FileIndex to equal 1.
                        strImageNam = ConstantsDll.EightThree;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.EightFour) && (NodeObj.FileIndex == 1))
                    {
                        strImageNam = ConstantsDll.EightFive;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.EightSix) && (NodeObj.FileIndex == 1))
                    {
                        strImageNam = ConstantsDll.EightSeven;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.EightEight) && (NodeObj.FileIndex == 1))
                    {
                        strImageNam = ConstantsDll.EightNine;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NineZero) && (NodeObj.FileIndex == 1))
                    {
                        strImageNam = ConstantsDll.NineOne;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NineTwo) && (NodeObj.FileIndex == 1))
                    {
                        strImageNam = ConstantsDll.NineThree;
                    }
                    else if (NodeObj.FileIndex == ConstantsDll.NineEight)
                    {
                        // Once all the name tests fail, FileIndex, then itemFlag, then an exact
                        // name match decide the icon.
                        strImageNam = ConstantsDll.NineFour;
                    }
                    else if (NodeObj.itemFlag == ConstantsDll.NineNine)
                    {
                        strImageNam = ConstantsDll.NineFive;
                    }
                    else if (NodeObj.Name == ConstantsDll.NineSix)
                    {
                        strImageNam = ConstantsDll.NineSeven;
                    }
                    // The image is looked up by name among the app's resources, using whichever
                    // name the chain above left in strImageNam.
                    view.ImageView.Image = NSImage.ImageNamed(strImageNam);                    

                    // The text and tooltip are assigned again here, with the same values set
                    // above.
                    view.TextField.StringValue = NodeObj.DisplayName;
                    view.TextField.ToolTip = NodeObj.DisplayName;
                }
                return view;
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.GV.002");
                // On failure a bare NSOutlineView is returned, so the outline still receives a
                // view for the row.
                return new NSOutlineView();
            }
        }

        //---------------------------------------------------------------
        //
        private int GetCheckboxState(NSButton checkbox)
        {
            try
            {
                // Checkbox states map to integers: On gives 2, Off gives 1 and Mixed gives 3.
                // GetNodeObjState uses the same numbers in reverse.
                NSCellStateValue state = checkbox.State;
                switch (state)
                {
                    case NSCellStateValue.On: return 2;
                    case NSCellStateValue.Off: return 1;
                    case NSCellStateValue.Mixed: return 3;
                    default: break;
                }
                // Any other state value, or an exception, is reported as 1, the same as Off.
                return 1;
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.GCBS.001");
                return 1;
            }
        }

        //---------------------------------------------------------------
        //
        private NSCellStateValue GetNodeObjState(Node NodeObj)
        {
            try
            {
                // This mirrors GetCheckboxState. A State of 2 gives On, 1 gives Off and 3 gives
                // Mixed.
                switch (NodeObj.State)
                {
                    case 2: return NSCellStateValue.On;
                    case 1: return NSCellStateValue.Off;
                    case 3: return NSCellStateValue.Mixed;
                    default: break;
                }
                // Any other State is drawn as Off. For example, a node holding 0 shows an empty
                // checkbox.
                return NSCellStateValue.Off;
            }
            catch (Exception ex)
            {
                string strErr = $"{ex} exception caught";
                Log.WriteErrorLog(" " + strErr + " in T2TD.GNOS.001");
                return NSCellStateValue.Off;
            }

        }
    }

    //---------------------------------------------------------------
    //
    public class Tab4Table
    {
        //---------------------------------------------------------------
        //
        public string FirstColumn { get; set; } = "";
        //---------------------------------------------------------------
        //
        public string SecondColumn { get; set; } = "";
        //---------------------------------------------------------------
        //
        public string ThirdColumn { get; set; } = "";
        //---------------------------------------------------------------
        //
        public string ForthColumn { get; set; } = "";
        //---------------------------------------------------------------
        //
        public string FifthColumn { get; set; } = "";
        //---------------------------------------------------------------
        //
        public string SixthColumn { get; set; } = "";

        //---------------------------------------------------------------
        //
        public Tab4Table()
        {
        }

        //---------------------------------------------------------------
        //
        public Tab4Table(string FirstColumn, string SecondColumn, string ThirdColumn, string ForthColumn, string FifthColumn, string SixthColumn)
        {
            this.FirstColumn = FirstColumn;
            this.SecondColumn = SecondColumn;
            this.ThirdColumn = ThirdColumn;
            this.ForthColumn = ForthColumn;
            this.FifthColumn = FifthColumn;
            this.SixthColumn = SixthColumn;
        }
    }

    //---------------------------------------------------------------
    //
    public class Tab4TableDataSource : NSTableViewDataSource
    {
        //---------------------------------------------------------------
        //
        public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

        //---------------------------------------------------------------
        //
        public Tab4TableDataSource()
        {

        }

        //---------------------------------------------------------------
        //
        public override nint GetRowCount(NSTableView tableView)
        {
            // The row count is the list size. Tab4TableDelegate must read from this same instance
            // so that every requested row exists.
            return Tab4TableList.Count;
        }
    }

    //---------------------------------------------------------------
    //
    public class Tab4TableDelegate : NSTableViewDelegate
    {
        //---------------------------------------------------------------
        //
        private const string CellIdentifier = "ProdCell";
        /// <summary>
        /// This stays null with the parameterless constructor. Every titled column in
        /// GetViewForItem would then fail when it indexes the list.
        /// </summary>
        private Tab4TableDataSource DataSource;

        //---------------------------------------------------------------
        //
        public Tab4TableDelegate()
        {

        }

        //---------------------------------------------------------------
        //
        public Tab4TableDelegate(Tab4TableDataSource datasource)
        {
            this.DataSource = datasource;
        }

        //---------------------------------------------------------------
        //
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }

        //---------------------------------------------------------------
        //
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The cell is recycled by the "ProdCell" identifier. A new text field is created only
            // when the table has none to reuse.
            var view = (NSTextField)tableView.MakeView(CellIdentifier, this);

            if (view == null)
            {
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = ConstantsDll.SixSix;
                view.Selectable = ConstantsDll.SixSix;
                view.Editable = ConstantsDll.SixSix;
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }
            // Columns are matched by their exact title text. Renaming a column in the designer
            // without changing these strings leaves it unfilled.
            switch (tableColumn.Title)
            {
                case "Files":
                    // Only the file column also sets a tooltip. The count and status columns show
                    // just their text.
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].FirstColumn;
                    view.ToolTip = this.DataSource.Tab4TableList[(int)row].FirstColumn;
                    break;
                case "Email Counts":
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].SecondColumn;
                    break;
                case "Contact Counts":
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].ThirdColumn;
                    break;
                case "Calendar Counts":
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].ForthColumn;
                    break;
                case "Other Counts":
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].FifthColumn;
                    break;
                case "Status":
                    view.StringValue = this.DataSource.Tab4TableList[(int)row].SixthColumn;
                    break;
                default:
                    // Columns with any other title get the view back without a value being set.
                    break;
            }
            return view;
        }

    }
}
