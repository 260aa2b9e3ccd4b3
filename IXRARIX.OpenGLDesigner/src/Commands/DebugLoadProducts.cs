/*
 * Loads a text file of catalog numbers, one per line, and refreshes the matching products from the
 * server. Start and Execute only fire the async UpdateProducts, which holds a token from the
 * project's AsyncManager and releases it in finally on every exit. Each non-empty line maps to an
 * existing ProductSchedule product or to a new custom control. All are refreshed in parallel;
 * successes flag their inserts in every layout designer, and failed new ones are removed. The user
 * may then place the good products in a new design grouped by type and download the spec sheets
 * found. Offline mode is rechecked between stages.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName( "Debug Load Products" )]
    internal class DebugLoadProducts : baseOpenGLCommand
    {
        #region Constructors
        /// <summary>
        /// Only identity fields are set here; Start goes straight to Execute, so no steps are
        /// defined.
        /// </summary>
        public DebugLoadProducts( OpenGLDesigner designer ) : base( designer )
        {
            _id = 15;
            _name = "DebugLoadProducts";
            this.StatusBarName = "DEBUG LOAD PRODUCTS";
        }
        #endregion //Constructors

        #region Functions

        /// <summary>
        /// Runs as async void, so callers get control back at the first await and cannot observe
        /// when it ends. Progress is reported only through RaiseCommandStatusChanged at each stage.
        /// </summary>
        public async void UpdateProducts()
        {
            // A null token means registration failed, and the method leaves without touching the
            // project. Past this point, finally always hands the token back through TaskComplete.
            IXRARIX.BaseDesigner.Project.AsyncManager.AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask( "UpdateProducts" );
            if (token == null)
            {//Something went wrong with registration, so exit function.
                return;
            }

            try
            {
                // In offline mode the command ends before any dialog is shown or any file is read.
                if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
                {//No running command while in offline mode.
                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                            string.Format( "{0} - Cannot run command while in offline mode", this.StatusBarName ) );
                    return;
                }
                else
                {//Don't need to inform user they are in offline mode - the message from CommandController should be adequate.
                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                               string.Format( "{0} - Command Started", this.StatusBarName ) );
                }

                using (OpenFileDialog ofd = new OpenFileDialog() { Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*" })
                {
                    // Cancelling the file dialog, or having no ProductSchedule, skips straight to
                    // the Finished status.
                    if (ofd.ShowDialog() == DialogResult.OK && Project.Project.Instance.ProductSchedule != null)
                    {
                        try
                        {
                            // Reading and all later work run inside a catch that reports errors
                            // through the UI instead of ending the method, so the Finished status
                            // is still raised.
                            string[] selectedTxtFileContent = File.ReadAllLines( ofd.FileName );
                            if (selectedTxtFileContent.Length != 0 && Project.Project.Instance.ProductSchedule != null)
                            {//Specified file exists and has contents.
                                RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                           string.Format( "{0} - Reading Products from File...", this.StatusBarName ) );

                                // toRefreshFromServer gathers every product to refresh, whether
                                // found or new. newlyAddedProducts holds only the new ones, so
                                // they can be removed from the schedule if their refresh fails.
                                List<Product> toRefreshFromServer = new List<Product>();
                                List<Product> newlyAddedProducts = new List<Product>();
                                //If catalog numbers can not be found in ProductSchedule, generate new Products.
                                foreach (string line in selectedTxtFileContent)
                                {
                                    // Lines are used exactly as read, untrimmed and
                                    // case-sensitive, so a line holding only spaces counts as a
                                    // catalog.
                                    if (!string.IsNullOrEmpty( line ))//line has content
                                    {
                                        bool skipCatalog = false;
                                        // A catalog already in toRefreshFromServer is skipped, so
                                        // a file listing the same catalog three times yields one
                                        // product.
                                        foreach (Product prod in toRefreshFromServer)
                                        {//skip duplicate products in text file that have already been found.
                                            if (prod.Catalog == line)
                                            {
                                                skipCatalog = true;
                                                break;
                                            }
                                        }
                                        if (!skipCatalog)
                                        {//Only attempt to find and add if it isn't a dupicate.
                                            bool found = false;
                                            // The first non-null schedule product with an equal
                                            // Catalog is used.
                                            foreach (Product product in Project.Project.Instance.ProductSchedule.GetSchedule())
                                            {//Search ProductSchedule for a product with this catalog.
                                                if (product != null &&
                                                    product.Catalog == line)
                                                {
                                                    toRefreshFromServer.Add( product );
                                                    found = true;
                                                    break;
                                                }
                                            }
                                            if (!found)
                                            {//This project's ProductSchedule does not contain this catalog. Create a new custom control product to fill in.
                                                // The new product takes the line as its catalog and
                                                // goes into both lists.
                                                var prod = Project.Project.Instance.ProductSchedule.AddNewCustomControl( null );
                                                prod.Catalog = line;
                                                toRefreshFromServer.Add( prod );
                                                newlyAddedProducts.Add( prod );
                                            }
                                        }
                                    }
                                }

                                // No server call has been made yet, so leaving here keeps any
                                // custom products just added to the schedule.
                                if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
                                {//Check if we switched into offline mode.
                                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                            string.Format( "{0} - Cannot run command while in offline mode", this.StatusBarName ) );
                                    return;
                                }

                                RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                           string.Format( "{0} - Loading Data from Server...", this.StatusBarName ) );

                                // The list is empty only when every line was empty, because each
                                // non-empty line either adds a product or repeats one already
                                // added. That case falls through to the 'only empty lines'
                                // message.
                                if (toRefreshFromServer.Count > 0)
                                {
                                    SelectionController selector = new SelectionController();
                                    // Progress<T> posts each report to the synchronization context
                                    // captured here, where AProgress_ProgressChanged passes the
                                    // status text to the UI.
                                    var aProgress = new Progress<ProductProgress>();
                                    aProgress.ProgressChanged += AProgress_ProgressChanged;
                                    //Update products from the server
                                    List<Task> refreshTasks = new List<Task>();
                                    // updateLog maps each product to its refresh task and is
                                    // written from several threads. refreshTasks is a plain List,
                                    // so adds to it are made under a lock.
                                    var updateLog = new ConcurrentDictionary<Product, Task<bool>>();
                                    // Parallel.ForEach only starts the refreshes; the returned
                                    // tasks are collected here and awaited together below.
                                    Parallel.ForEach( toRefreshFromServer, ( product ) =>
                                    {
                                        Task<bool> task = selector.RefreshProductsFromPDMAsync( product, aProgress,
                                                                                                true, true, true, true, null, true );
                                        lock (refreshTasks)
                                        {
                                            refreshTasks.Add( task );
                                        }
                                        // Symbol regeneration for the product is chained after its
                                        // refresh, whatever the refresh result. These
                                        // continuations are not in refreshTasks, so WhenAll does
                                        // not wait for them.
                                        task.ContinueWith( ( x )=>{
                                            return Task.Run( () => { return Project.Project.Instance.ProductSchedule.RegenerateSymbols( product,false ); } );
                                            } );
                                        updateLog[product] = task;
                                    } );
                                    // Waits for every server refresh to finish. A refresh that
                                    // faults makes this await throw, and the inner catch reports
                                    // it through HandleError.
                                    await Task.WhenAll( refreshTasks.ToArray() );

                                    List<BaseDesignerData> designers = Project.Project.Instance.GetLayoutDesignerData();
                                    // Each product whose refresh returned true gets its device
                                    // properties reset. Every insert of it in every layout
                                    // designer is then marked for symbol refresh, with its Label
                                    // attribute moved back to the bottom. The tasks are already
                                    // finished, so Result returns at once.
                                    Parallel.ForEach( updateLog.Keys, ( product ) =>
                                    {
                                        if (updateLog[product].Result && toRefreshFromServer.Contains( product ))
                                        {
                                            product.ResetDeviceProperties();
                                            foreach (BaseDesignerData designer in designers)
                                            {
                                                foreach (ProductInsert prodIns in designer.EntMgr.GetProductsByProductID( product.ID ))
                                                {
                                                    prodIns.refreshSymbol = true;
                                                    prodIns.ResetLableLocation( "Label", BlockAttribute.Position.Bottom );
                                                }
                                            }
                                        }
                                    } );

                                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                               string.Format( "{0} - Setting Refresh Flags on Designers...", this.StatusBarName ) );

                                    // Each designer then acts on the flags just set, one designer
                                    // at a time on this thread.
                                    foreach (BaseDesignerData designer in designers)
                                    {
                                        designer.EntMgr.CheckProductsForRefreshFlag();
                                    }

                                    if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
                                    {//Check if we switched into offline mode.
                                        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                                string.Format( "{0} - Cannot run command while in offline mode", this.StatusBarName ) );
                                        return;
                                    }

                                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                           string.Format( "{0} - Checking for products that failed to updated...", this.StatusBarName ) );

                                    // A product counts as good only when its task exists and
                                    // returned true; any other outcome counts as a failure.
                                    int goodCount = 0;
                                    int failCount = 0;
                                    HashSet<string> specSheetsFound = new HashSet<string>( StringComparer.OrdinalIgnoreCase );
                                    // Spec sheet URLs are compared without regard to case in the
                                    // HashSet, so URLs differing only in case count as one sheet.
                                    foreach (Product product in updateLog.Keys)//Get updated products
                                    {
                                        if (updateLog[product] != null && updateLog[product].Result)
                                        {
                                            goodCount++;
                                            // A product's own SpecSheetURL is added only when it
                                            // holds non-whitespace text.
                                            if (!string.IsNullOrWhiteSpace(product.SpecSheetURL))
                                            {
                                                specSheetsFound.Add( product.SpecSheetURL );
                                            }
                                            if ( product.LinkedSpecSheetFiles != null )
                                            {
                                                foreach( ProductWebDocument aDoc in product.LinkedSpecSheetFiles )
                                                {
                                                    // A linked document is kept only when it is non-null
                                                    // and its URL differs from the default value of its
                                                    // type.
                                                    if( aDoc != null && aDoc.URL != default )
                                                    {
                                                        specSheetsFound.Add( aDoc.URL );
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            failCount++;
                                            //Update failed - remove product from schedule if it is new and remove from the product insertion list.
                                            if (newlyAddedProducts.Contains( product ))
                                            {
                                                // Only products created by this run leave the
                                                // schedule, while a failed product that already
                                                // existed stays. Both kinds leave
                                                // toRefreshFromServer, so the new design below
                                                // places only products that refreshed.
                                                Project.Project.Instance.ProductSchedule.RemoveProductFromSchedule( product );
                                            }
                                            toRefreshFromServer.Remove( product );
                                        }
                                    }
                                    //Force symbol updates.
                                    Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;

                                    if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
                                    {//Check if we switched into offline mode.
                                        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                                string.Format( "{0} - Cannot run command while in offline mode", this.StatusBarName ) );
                                        return;
                                    }

                                    //Update UI statusbar
                                    RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                           string.Format( "{2} - Updated: {0} product(s), Failed to update: {1} product(s)", goodCount, failCount, this.StatusBarName ) );

                                    //Notify how many products were updated.
                                    if (goodCount == 0)
                                    {//No products updated
                                        // With no successes the user is warned and no design is
                                        // offered. The spec sheet stage then does nothing, since
                                        // only good products add URLs.
                                        designer.UI.ShowMessageBox( "Debug Load Products" ,
                                                        "Failed to match any product catalogs in file with product catalogs on server.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning );
                                        designer.RefreshDesigner();
                                    }
                                    else if (designer.UI.ShowMessageBox( "Debug Load Products" ,
                                            string.Format( "{0} out of {1} product(s) have been successfully read and updated.\nWould you like to generate a new design with these products?", goodCount, goodCount + failCount ),
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Information ) == DialogResult.Yes)
                                    {//generate new design with successfully added and updated products
                                     //Create a new design and designer.
                                        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                                string.Format( "{0} - Creating New Design...", this.StatusBarName ) );
                                        // The new layout's name is the first of
                                        // Debug_Product_Load, Debug_Product_Load_1,
                                        // Debug_Product_Load_2 and so on that no layout designer
                                        // uses.
                                        string name = "Debug_Product_Load";
                                        name = AvoidNameConflict( name );

                                        Design design = Project.Project.Instance.AddDesign( name );
                                        // A new designer with a fresh GUID is registered against
                                        // the new design before any products are placed in it.
                                        BaseDesignerData layoutDesigner = new BaseDesignerData( -1, System.Guid.NewGuid(), name, true );
                                        Project.Project.Instance.RegisterNewDesignerData( design, layoutDesigner, true );

                                        //insert products into new designer
                                        //Sort products by type
                                        Dictionary<string, List<Product>> productTypeSortingDict = new Dictionary<string, List<Product>>();
                                        // productTypeCodes keeps each type code once, in
                                        // first-seen order until the sort below.
                                        List<string> productTypeCodes = new List<string>();
                                        foreach (Product product in toRefreshFromServer)
                                        {
                                            string typeCode = product.Catalog;
                                            // The type code is the text before the first space
                                            // when there is one. 'ABC 123' gives 'ABC' and
                                            // 'ABC123' stays 'ABC123'. ' ABC' has an empty first
                                            // part, so the whole catalog is used.
                                            string[] split = product.Catalog.Split( ' ' );
                                            if (split.Length > 1 && !string.IsNullOrEmpty( split[0] ))
                                            {
                                                typeCode = split[0];
                                            }
                                            if (!productTypeSortingDict.Keys.Contains( typeCode ))
                                            {
                                                productTypeSortingDict[typeCode] = new List<Product>();
                                                productTypeCodes.Add( typeCode );
                                            }
                                            productTypeSortingDict[typeCode].Add( product );
                                        }
                                        //Sort Product Types
                                        productTypeCodes.Sort();

                                        // Products are laid out in a grid. Each type code is a
                                        // column 5 units right of the previous one, and within a
                                        // column products run downward 5 units apart in catalog
                                        // order, starting again at y 0. Types A with two products
                                        // and B with one give A at (0,0) and (0,-5) and B at
                                        // (5,0); Z comes from each product's mounting height.
                                        int xCoord = 0;
                                        int yCoord = 0;
                                        int yCoordInitial = 0;
                                        int xIncrement = 5;
                                        int yIncrement = -5;
                                        //Insert products into designer
                                        foreach (string productTypeCode in productTypeCodes)
                                        {
                                            if (productTypeSortingDict[productTypeCode].Count > 0)
                                            {
                                                foreach (Product prod in productTypeSortingDict[productTypeCode].OrderBy( product => product.Catalog ))
                                                {
                                                    // The label is rebuilt from manufacturer and catalog
                                                    // against the current schedule items before the
                                                    // product is placed.
                                                    prod.Label = ProductManager.ControlLabelFromCatalog( prod.Manufacturer, prod.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList() );
                                                    layoutDesigner.EntMgr.AddProductLocation( new Vector3( xCoord, yCoord, prod.CalcMountingHeight() ), prod );
                                                    yCoord += yIncrement;
                                                }
                                                xCoord += xIncrement;
                                                yCoord = yCoordInitial;
                                            }
                                        }

                                        //Update designer's UI
                                        designer.RefreshDesigner();
                                        // The busy indicator is cleared once the designer has been
                                        // refreshed.
                                        designer.UI.ShowUIBusy( false, false );
                                        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Prompt,
                                                               string.Format( "Wrapping up...", this.StatusBarName ) );
                                        // Thread.Sleep blocks whichever thread runs this part of
                                        // the method for 300 ms.
                                        Thread.Sleep( 300 );//pause so that user can see completion.
                                        // The project's designs are reordered by
                                        // StringHelper.IntFromDirtyString of each title, then the
                                        // project explorer is refreshed to show the new design.
                                        Project.Project.Instance.Designs = Project.Project.Instance.Designs.OrderBy( x => StringHelper.IntFromDirtyString( x.Title ) ).ToList();
                                        Project.Project.Instance.UI.RaiseRefreshProjectExplorer();
                                    }
                                    else
                                    {
                                        foreach (Product product in updateLog.Keys)
                                        {//Update Product Label to be use product information incase of user updates using dialog.
                                            // When no design is created, each good product still
                                            // gets the same label rule used for placed products.
                                            if (updateLog[product] != null && updateLog[product].Result)
                                            {
                                                product.Label = ProductManager.ControlLabelFromCatalog( product.Manufacturer, product.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList() );
                                            }
                                        }
                                        designer.RefreshDesigner();
                                    }

                                    // Spec sheets are offered only when at least one URL came from
                                    // a good product. Leaving here for offline mode keeps all
                                    // product updates already made.
                                    if (specSheetsFound.Count > 0)
                                    {//some spec sheets were found - generate download window to view urls found and allow for download.
                                        if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
                                        {//Can't download files while in offline mode
                                            RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                                    string.Format( "{0} - Cannot run command while in offline mode", this.StatusBarName ) );
                                            return;
                                        }
                                        else if (designer.UI.ShowMessageBox( "Debug Load Products" ,
                                                            string.Format( "{1} - {0} unique spec sheet urls were found.\nWould you like to download all unique spec sheets?", specSheetsFound.Count, this.StatusBarName ),
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Information ) == DialogResult.Yes)
                                        {
                                            using (FolderBrowserDialog fd = new FolderBrowserDialog())
                                            {
                                                // The chosen folder must still exist after the
                                                // dialog closes.
                                                if (fd.ShowDialog() == DialogResult.OK && Directory.Exists( fd.SelectedPath ))
                                                {
                                                    // The first free folder name among SpecSheets0,
                                                    // SpecSheets1 and so on under the chosen folder is
                                                    // used, so files from earlier runs are not written
                                                    // into.
                                                    int dirCount = 0;
                                                    string specDir = Path.Combine( fd.SelectedPath, "SpecSheets" + dirCount );
                                                    while (Directory.Exists( specDir ))
                                                    {
                                                        dirCount++;
                                                        specDir = Path.Combine( fd.SelectedPath, "SpecSheets" + dirCount );
                                                    }

                                                    Directory.CreateDirectory( specDir );
                                                    if (Directory.Exists( specDir ))
                                                    {//Create _SpecSheets.txt file in new directory
                                                        // File.Create makes an empty index file and is
                                                        // disposed at once, so that the StreamWriter below
                                                        // can open it for append.
                                                        File.Create( Path.Combine( specDir, "_SpecSheets.txt" ) ).Dispose();
                                                        if (File.Exists( Path.Combine( specDir, "_SpecSheets.txt" ) ))
                                                        {//write specsheets to file.
                                                            using (StreamWriter sw = new StreamWriter( Path.Combine( specDir, "_SpecSheets.txt" ), true ))
                                                            {
                                                                // dirCount is reused as an index: line n of
                                                                // _SpecSheets.txt reads 'n:url', and the matching
                                                                // download is SpecSheetn.pdf. Both loops walk the
                                                                // same unmodified HashSet, so the indexes line up.
                                                                dirCount = 0;
                                                                foreach (string url in specSheetsFound)
                                                                {//Document all the spec sheets in the file.
                                                                    sw.WriteLine( $"{dirCount}:{url}" );
                                                                    dirCount++;
                                                                }
                                                            }
                                                        }
                                                        //Download files to directory.
                                                        dirCount = 0;
                                                        foreach (string url in specSheetsFound)
                                                        {
                                                            // Every download is saved with a .pdf extension,
                                                            // whatever the URL serves, and downloads run one
                                                            // after another.
                                                            WebConnect.DownloadFileFromUrl( url, Path.Combine( specDir, $"SpecSheet{dirCount}.pdf" ) );
                                                            dirCount++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (goodCount > 0)
                                    {
                                        // Reached when some products updated but none supplied a
                                        // URL.
                                        designer.UI.ShowMessageBox( "Debug Load Products" ,
                                                        "No spec sheet URLs found.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information );
                                    }
                                }
                                else
                                {//toRefreshFromServer is empty. Nothing occurs.
                                    designer.UI.ShowMessageBox( "Debug Load Products" ,
                                                        "Unable to load products from specified file.\nSpecified file contained only empty lines.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning );
                                }
                            }
                            else
                            {//No Products to add - txt file was empty.
                                designer.UI.ShowMessageBox( "Debug Load Products" ,
                                                        "Unable to load products from specified file.\nSpecified file was empty.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning );
                            }

                        }
                        catch (System.Exception ex)
                        {
                            // Any exception from reading the file through the last download is
                            // reported here, and execution goes on to the Finished status.
                            designer.UI.HandleError( "Unable to load products from specified file" , ex, "debug load products" );
                        }
                    }
                }
                // Raised on every path that reaches the end of the outer try, including a
                // cancelled file dialog.
                RaiseCommandStatusChanged( BaseCommand.StatusTypes.Finished,
                                            string.Format( "{0} - Command Finished", this.StatusBarName ) );
                return;
            }
            catch (System.Exception e)
            {
                // Exceptions from outside the inner try go back to the caller after finally has
                // completed the token.
                throw e;
            }
            finally
            {
                // Runs on every exit, including the early offline returns, so the registered token
                // is always completed.
                Project.Project.Instance.AsyncManager.TaskComplete( token );
            }
        }
        private void AProgress_ProgressChanged( object sender, ProductProgress e )
        {
            // Progress reports are dropped when there is no designer UI to show them.
            if (designer != null && designer.UI != null)
            {
                designer.UI.RaiseUpdateUIStatus1(e.Status);
            }
        }
        //Check to see if a layout with this name already exists in the project and return a name that is non conflicting.
        private string AvoidNameConflict( string source )
        {
            string name = source;//Try to use this first
            // Suffixes start at 1: if Debug_Product_Load and Debug_Product_Load_1 exist, the loop
            // returns Debug_Product_Load_2.
            int i = 1;
            while (ConflictExists( name ))
            {
                name = string.Format( "{0}_{1}", source, i++ );//start iterating when there is a conflict.
            }
            return name;
        }
        //Return true if designer name conflict was found.
        private bool ConflictExists( string name )
        {
            // Names are compared with ==, so matching is exact and case-sensitive, and only layout
            // designer data is checked.
            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (data.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Start()
        {
            // Start runs the whole command at once, since there is no step input.
            Execute();
        }
        public override bool Execute()
        {
            // UpdateProducts is not awaited, so true comes back as soon as it reaches its first
            // await or returns.
            UpdateProducts();
            return true;
        }
        #endregion //Functions
    }
}
