/*
 * Drives a browser through Selenium to log in to a web portal, open the first application in its
 * list, choose one of two request types by a settings flag and fill the wizard's tables from an
 * object read out of an XML settings file. The Start button handler is the only entry point shown:
 * it loads settings, creates the driver and its waits, logs in, moves through frames and menus,
 * then runs either the ProccessEE path or ProccessStepIII followed by ProccessStepIV. The fields
 * cardPath, btnTrash and btnConfirmYes act as shared state: a step method sets them before it
 * calls a card method or ProccessDeleteStepCards, which read them. Values are typed into the page
 * by injected JavaScript built from CSS selectors, and progress goes both to the text box and to a
 * daily log file. Card methods catch exceptions, log them and return -1; step methods pass that
 * up, and the handler then returns early, skipping the success message and the chromedriver
 * shutdown.
 */
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net;
using System.Diagnostics;

namespace sEAA
{
    public partial class sEAA : Form
    {
        /// <summary>
        /// Created in LoadDrivers; every navigation, wait and script below goes through it, so
        /// LoadDrivers must run before GoToMainPanel or any step method.
        /// </summary>
        private OpenQA.Selenium.IWebDriver driver;

        /// <summary>
        /// 30-second wait used for menus, grid rows and the steps table to appear.
        /// </summary>
        private OpenQA.Selenium.Support.UI.WebDriverWait wait;
        /// <summary>
        /// 180-second wait used only for the loadingInfo element to stop being displayed after a
        /// wizard step or card changes.
        /// </summary>
        private OpenQA.Selenium.Support.UI.WebDriverWait waitMore;
        /// <summary>
        /// The same driver cast to IJavaScriptExecutor; clickElement, GoToMainPanel and every
        /// script built by setValueOfElement run through it.
        /// </summary>
        private OpenQA.Selenium.IJavaScriptExecutor js;
        

        /// <summary>
        /// CSS selector of the card tab being worked on; a step method sets it before each card,
        /// and the card method or ProccessDeleteStepCards clicks it to open that tab.
        /// </summary>
        private string cardPath;
        /// <summary>
        /// XPath of the trash icons in visited rows; ProccessDeleteStepCards appends "[1]" to test
        /// whether any exist before DeleteMeletesStepIII uses the plain path to collect them all.
        /// </summary>
        private string btnTrash;
        /// <summary>
        /// XPath of the confirm button inside the current card's panel; each card has its own panel
        /// id, so this is reset together with cardPath.
        /// </summary>
        private string btnConfirmYes;

        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.CheckBox checkBoxdDelete;

        /// <summary>
        /// Copied from the checkbox at the start of a run; the checkbox is disabled straight after,
        /// so the value stays fixed for the rest of the run.
        /// </summary>
        private bool remove_meletes = false;


        public sEAA()
        {
            InitializeComponent();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // The whole run executes on the UI thread and blocks in Thread.Sleep, so disabling the
            // button keeps a second click from starting another run over the same page.
            btnStart.Enabled = false;

            // Reads and deserializes the settings object that drives every later choice: browser,
            // credentials, speed, request type and the data for each card.
            clNeoi2016 m_pre  = LoadSettings();
            if(checkBoxdDelete.CheckState == CheckState.Checked)  this.remove_meletes = true;
            checkBoxdDelete.Enabled = false;
            // Order matters here: the driver, waits and script executor must exist before
            // GoToMainPanel navigates and logs in.
            LoadDrivers(m_pre);
            GoToMainPanel(m_pre);

            //Send Request
            string url = "http://stats.example/robo/neoi2016.php";
            // The request body is the literal prefix followed directly by mUserInfo with no
            // separator; it is sent synchronously and the response is ignored.
            string postData = "neoi2016" + m_pre.mUserInfo;


            using (var client = new WebClient())
            {
                client.UploadString(url, postData);

            }

            // mSpeed is a millisecond count passed to Thread.Sleep, and later pauses are multiples
            // of it, so raising it slows every step in proportion.
            mDelay(m_pre.mSpeed);

            // XPath to the link in the second cell of the first row of the menu frame's table; the
            // wait below polls for it before clicking.
            string path_01 = 
            @"/html/body/form/div[2]/table/tbody/tr/td/div[2]/div/table/tbody/tr[1]/td[2]/a";

            //Switch to Menu Frame
            this.driver.SwitchTo().Frame("MenuFrame");

            //Wait until ready content frame load
            this.wait.Until(d => d.FindElements(By.XPath(path_01)).Count > 0);

            // Only runs once the wait above has seen at least one match, so FindElement here does
            // not race the frame load.
            this.driver.FindElement(By.XPath(path_01)).Click();

            // mEtimaElegxou picks the menu entry, and the same flag later picks the wizard path;
            // ClickAndGo clicks the first cspbItm element whose text begins with the given string.
            if(m_pre.mEtimaElegxou)
                ClickAndGo(m_pre, "cspbItm", "Αίτημα Ελέγχου");
            else
                ClickAndGo(m_pre, "cspbItm", "Αίτημα Τροποποίησης");
                        
            // Longer pause so the chosen page can replace the frame content before switching
            // frames.
            mDelay(m_pre.mSpeed * 2);

            //Switch to main panel
            this.driver.SwitchTo().DefaultContent();
            //Switch to Content Frame1
            this.driver.SwitchTo().Frame("ContentFrame1");

            // Waits for grid rows, then clicks the first link in the grid, so the first listed
            // application is always the one edited.
            this.wait.Until(d => d.FindElements(By.ClassName("IndexGrid_ItemA")).Count > 0);
            this.driver.FindElements(By.XPath("//a[@class='IndexGrid_ItemA']"))[0].Click();

            mDelay(m_pre.mSpeed * 2);

            // Opens the chosen application in edit mode through the same prefix-match menu lookup.
            ClickAndGo(m_pre, "cspbItm", "Επεξεργασία");        
            mDelay(m_pre.mSpeed * 2);

            // Control-request path: one wizard step handled by ProccessEE; otherwise two steps,
            // each followed by its own processing method.
            if (m_pre.mEtimaElegxou)
            {
                // clickStep matches the step link whose trimmed text equals this string exactly,
                // so any change in the label on the page makes the click a silent no-op.
                clickStep("ΤΕΚΜΗΡΙΩΣΗ ΤΟΥ ΑΙΤΗΜΑΤΟΣ ΤΕΛΙΚΗΣ ΠΛΗΡΩΜΗΣ");
                mDelay(m_pre.mSpeed * 4);

                // With no Step03 data in the settings the step is opened but nothing is filled.
                if (m_pre.Step03 != null)
                {
                    // A negative result ends the handler here, leaving the browser open and
                    // skipping the success message.
                    if (this.ProccessEE(m_pre) < 0) return;
                }
            }
            else 
            {
                clickStep("ΣΤΟΙΧΕΙΑ ΓΕΩΡΓΙΚΗΣ ΕΚΜΕΤΑΛΛΕΥΣΗΣ (ΑΡΧΙΚΗ ΚΑΙ ΜΕΛΛΟΝΤΙΚΗ ΚΑΤΑΣΤΑΣΗ)");
                mDelay(m_pre.mSpeed * 4);

                // Same rule as above: Step03 absent means no filling, and a failed card stops the
                // run before the next step.
                if (m_pre.Step03 != null) { if (this.ProccessStepIII(m_pre) < 0) return; }
                        
                clickStep("ΣΤΟΙΧΕΙΑ ΕΠΙΧΕΙΡΗΜΑΤΙΚΟΥ ΣΧΕΔΙΟΥ");
                              
                // Six-fold pause before the business-plan step, which ProccessStepIV follows with
                // its own wait on the loading indicator.
                mDelay(m_pre.mSpeed * 6);
                if (m_pre.Step04 != null) { if (this.ProccessStepIV(m_pre) < 0) return; }
            }
            // The message box is modal, so the chromedriver processes are only killed after the
            // user dismisses it.
            MessageBox.Show("Η διαδικασία ολοκληρώθηκε με επιτυχία!", "Ενημέρωση");

            // Kills every process on the machine named chromedriver, whichever browser the
            // settings chose and whichever run started it; the driver object itself is not quit
            // through Selenium.
            Process[] chromeDriverProcesses = Process.GetProcessesByName("chromedriver");
            foreach (var chromeDriverProcess in chromeDriverProcesses)
                                chromeDriverProcess.Kill();
            mlog("chromedriver Killed");

            // Exits the application only when the settings ask for it; otherwise the form stays
            // open with its log.
            if (m_pre.mCloseOnComplete)
            {
                Application.Exit();
            }  
        }
        
        //Eteimazw Elegxou
        private int ProccessEE(clNeoi2016 m_pre) 
        {
            // Without itm02 data nothing is filled and the method only clicks #naviImage1 before
            // returning 0.
            if(m_pre.Step03.itm02 != null)
            {
                //2015 STEP III wait until load
                this.waitMore.Until(d => d.FindElements(By.Id("loadingInfo")).FirstOrDefault().Displayed == false);
                // Pause after the loading indicator hides and before jumping steps, giving the
                // wizard script time to be ready.
                mDelay(m_pre.mSpeed);

                // Calls the page's own wizardMoveTo function to jump straight to step23 instead of
                // clicking through the step list.
                string exeCommand = "javascript:wizardMoveTo('step23');";
                js.ExecuteScript(exeCommand);
                mlog("ΙI-3 ΓΕΩΡΓΙΚΗ ΕΚΜΕΤΑΛΛΕΥΣΗ ΚΑΤΑ ΤΗΝ ΟΛΟΚΛΗΡΩΣΗ");

                // These three fields must be set before ProccessDeleteStepCards or
                // ProccessStepIIICard01 run, since both read them; here they point at the step23
                // panel.
                this.btnTrash = @"//tr[@class='viewRow visited-row']//span[@class='glyphicon glyphicon-trash']";
                this.cardPath = "#step23_uwtContainertd0";
                this.btnConfirmYes = @"//div[@id='step23_uwtContainer__ctl0_tab23_1_tablePanel']//button[@class='btn btn-info confirm']";

                mDelay(m_pre.mSpeed * 6);
                // Three cases: no card01 data with deletion on removes existing rows only; card01
                // data present fills rows, after deleting first if deletion is on; no data with
                // deletion off does nothing.
                if (m_pre.Step03.itm02.card01 == null && this.remove_meletes)
                {
                    mlog("Φυτική Παραγωγή");
                    this.ProccessDeleteStepCards(m_pre);
                }
                else if (m_pre.Step03.itm02.card01 != null)
                {
                    // ProccessStepIIICard01 is shared with ProccessStepIII and works on whatever
                    // cardPath and btnConfirmYes were set just above.
                    if (this.ProccessStepIIICard01(m_pre) < 0) return -1;
                }
                mDelay(m_pre.mSpeed);
            }

            // Clicked whether or not itm02 was present, after any card work.
            clickElement("#naviImage1");

            return 0;
        }
        //Process List
        private int ProccessStepIII(clNeoi2016 m_pre)
        {
            // Without itm02 data the four cards are skipped along with the save click, and only
            // #naviImage1 is clicked.
            if(m_pre.Step03.itm02 != null)
            {
                //2015 STEP III wait until load
                this.waitMore.Until(d => d.FindElements(By.Id("loadingInfo")).FirstOrDefault().Displayed == false);

                // Jumps directly to step22 through the page's wizard function, after a short
                // pause.
                string exeCommand = "javascript:wizardMoveTo('step22');";
                mDelay(m_pre.mSpeed);
                js.ExecuteScript(exeCommand);
                mlog("2. [Μελλοντική Κατάσταση Γ.Ε.]");

                #region FOR EVERY STEP
                // First card: tab td0 with its own confirm panel; the trash XPath stays the same
                // for all four cards in this step.
                btnTrash = @"//tr[@class='viewRow visited-row']//span[@class='glyphicon glyphicon-trash']";
                cardPath = "#step22_uwtContainertd0";
                btnConfirmYes = @"//div[@id='step22_uwtContainer__ctl0_tab_1_tab_12_tablePanel']//button[@class='btn btn-info confirm']";
                                                                               
                mDelay(m_pre.mSpeed * 6);
                // Same three-way choice as in ProccessEE: delete only, fill (with an optional
                // delete first), or leave alone.
                if (m_pre.Step03.itm02.card01 == null && this.remove_meletes)
                {
                    mlog("Φυτική Παραγωγή");
                    this.ProccessDeleteStepCards(m_pre);
                }
                else if (m_pre.Step03.itm02.card01 != null)
                {
                    if(this.ProccessStepIIICard01(m_pre) < 0) return -1;
                }


                // Second card: tab td1 and a different panel id; cardPath and btnConfirmYes must
                // change before the card is handled, or deletion would confirm in the wrong panel.
                cardPath = "#step22_uwtContainertd1";
                btnConfirmYes = @"//div[@id='step22_uwtContainer__ctl0x_tab_2_tab_22_tablePanel']//button[@class='btn btn-info confirm']";

                if (m_pre.Step03.itm02.card02 == null && this.remove_meletes)
                {
                    mlog("Ζωϊκή Παραγωγή");
                    this.ProccessDeleteStepCards(m_pre);
                }
                else if(m_pre.Step03.itm02.card02 != null)
                {
                    if(this.ProccessStepIIICard02(m_pre) < 0) return -1;
                }



                // Third card: tab td2, same delete-or-fill pattern.
                cardPath = "#step22_uwtContainertd2";
                btnConfirmYes = @"//div[@id='step22_uwtContainer__ctl0xx_tab_3_tab_32_tablePanel']//button[@class='btn btn-info confirm']";

                if (m_pre.Step03.itm02.card03 == null && this.remove_meletes)
                {
                    mlog("Μελισσοκομία");
                    this.ProccessDeleteStepCards(m_pre);
                }
                else if (m_pre.Step03.itm02.card03 != null)
                {
                    if(this.ProccessStepIIICard03(m_pre) < 0) return -1;
                }


                // Fourth card: tab td3; tabs td0 to td3 line up with card01 to card04 in order.
                cardPath = "#step22_uwtContainertd3";
                btnConfirmYes = @"//div[@id='step22_uwtContainer__ctl0xxx_tab_4_tab_42_tablePanel']//button[@class='btn btn-info confirm']";

                if (m_pre.Step03.itm02.card04 == null && this.remove_meletes)
                {
                    mlog("Σηροτροφία");
                    this.ProccessDeleteStepCards(m_pre);
                }
                else if(m_pre.Step03.itm02.card04 != null)
                {
                    if(this.ProccessStepIIICard04(m_pre) < 0) return -1;
                }

                mDelay(m_pre.mSpeed);
                // Saves the whole step once after all four cards; a card returning -1 exits first,
                // so nothing is saved in that case.
                this.driver.FindElement(By.XPath("//button[@id='WizardActivitySaveControl1_imgSaveControl1']")).Click();
                mlog("Αποθήκευση");

                #endregion
            }

            // Reached also when itm02 is absent, so #naviImage1 is clicked in every non-failing
            // case.
            clickElement("#naviImage1");
            return 0;
        }

        //ProccessIII|CARD01
        private int ProccessStepIIICard01(clNeoi2016 m_pre)
        {
            //Card___________________________________________________________________________________
            mlog("Φυτική Παραγωγή");     
            String exec = "";


            // When deleting, ProccessDeleteStepCards opens the card tab itself, so the tab is
            // clicked here only on the non-deleting branch.
            if(this.remove_meletes == true)
            {
                this.ProccessDeleteStepCards(m_pre);
            }
            else
            {
                this.clickElement(cardPath);
                mDelay(m_pre.mSpeed * 5);
            }

            try
            {
            
                
                // For each item: click add-new, set each field of the edit row, pause, then click
                // update; an empty list adds no rows but still returns 0.
                foreach (clAA63Step03Itm02Card01 item in m_pre.Step03.itm02.card01)
                {
                    mDelay(m_pre.mSpeed);
                    clickElement("#addNewRow .addnew-button button");

                    // Each setValueOfElement call only builds script text, and the next line runs
                    // it; the value goes into the first element the selector matches.
                    exec = this.setValueOfElement("#editTable .AA input", item.AA);
                    js.ExecuteScript(exec);
                    exec = this.setValueOfElement("#editTable .MapCode input", item.MapCode);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .Location select", item.Location);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .GenCode select", item.GenCode);
                    js.ExecuteScript(exec);

                    //Specific Dependent Code
                    exec = this.setValueOfElement("#editTable .Code select", item.Code);
                    js.ExecuteScript(exec);
                    //End Specific Dependent Code
                    exec = this.setValueOfElement("#editTable .Surface input", item.Surface);
                    js.ExecuteScript(exec);
                    exec = this.setValueOfElement("#editTable .NewCaltivation input", item.NewCaltivation);
                    js.ExecuteScript(exec);
                    exec = this.setValueOfElement("#editTable .CaltivatedPct input", item.CaltivatedPct);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .Ownership select", item.Ownership);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .OwnershipPct input", item.OwnershipPct);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .ProductionType select", item.ProductionType);
                    js.ExecuteScript(exec);

                    exec = this.setValueOfElement("#editTable .ProductionMethod select", item.ProductionMethod);
                    js.ExecuteScript(exec);

                    // Pause before update so the page can react to the values set by script.
                    mDelay(m_pre.mSpeed * 2);
                    clickElement("#editTable .update-button button");
                }

            }
            catch (Exception e)
            {
                // Any failure, including a script error when a selector matches nothing, is logged
                // and turned into -1, stopping the rest of the step.
                mlog(e.Message);
                return -1;
            }

            return 0;
        }
        //ProccessIII|CARD02
        private int ProccessStepIIICard02(clNeoi2016 m_pre)
        {
                //Card___________________________________________________________________________________
                mlog("Ζωϊκή Παραγωγή");
                String exec = "";

                // Same open-or-delete choice as card01, against the cardPath set by the caller.
                if(this.remove_meletes == true)
                {
                    this.ProccessDeleteStepCards(m_pre);
                }
                else
                {
                    this.clickElement(cardPath);
                    mDelay(m_pre.mSpeed * 5);
                }

                try
                {
                    // Unlike card01, this loop clicks add-new before its pause and pauses twice
                    // the speed after update; each field name is logged before it is set.
                    foreach (clAA63Step03Itm02Card02 item in m_pre.Step03.itm02.card02)
                    {
                        clickElement("#addNewRow .addnew-button button");
                        mDelay(m_pre.mSpeed);

                    mlog("Logging property -> AA");
                    exec = this.setValueOfElement("#editTable .AA input", item.AA);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> FarmCode");
                    exec = this.setValueOfElement("#editTable .FarmCode input", item.FarmCode);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Location");
                    exec = this.setValueOfElement("#editTable .Location select", item.Location);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> GenCode");
                    exec = this.setValueOfElement("#editTable .GenCode select", item.GenCode);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Code");
                    exec = this.setValueOfElement("#editTable .Code select", item.Code);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> CattleCount");
                    exec = this.setValueOfElement("#editTable .CattleCount input", item.CattleCount);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Ownership");
                    exec = this.setValueOfElement("#editTable .Ownership select", item.Ownership);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionType");
                    exec = this.setValueOfElement("#editTable .ProductionType select", item.ProductionType);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionMethod");
                    exec = this.setValueOfElement("#editTable .ProductionMethod select", item.ProductionMethod);
                        js.ExecuteScript(exec);

                        clickElement("#editTable .update-button button");
                        mDelay(m_pre.mSpeed*2);
                    }
                }
                catch (Exception e)
                {                
                    // The exception text is logged and -1 returned, so the caller skips the
                    // remaining cards and the save click.
                    mlog(e.Message);
                    return -1;
                }

            // A final pause runs only on success; a failure returns before it.
            mDelay(m_pre.mSpeed);
            return 0;
        }
        //ProccessIII|CARD03
        private int ProccessStepIIICard03(clNeoi2016 m_pre)
        {
                //Card___________________________________________________________________________________
                mlog("Μελισσοκομία");
                String exec = "";

                // Same open-or-delete choice as the other cards.
                if(this.remove_meletes == true)
                {
                    this.ProccessDeleteStepCards(m_pre);
                }
                else
                {
                    this.clickElement(cardPath);
                    mDelay(m_pre.mSpeed * 5);
                }
                try
                {
                    // Same add, set, update loop as card02 but with no GenCode or Code fields.
                    foreach (clAA63Step03Itm02Card03 item in m_pre.Step03.itm02.card03)
                    {
                        clickElement("#addNewRow .addnew-button button");
                        mDelay(m_pre.mSpeed);

                    mlog("Logging property -> AA");
                    exec = this.setValueOfElement("#editTable .AA input", item.AA);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> FarmCode");
                    exec = this.setValueOfElement("#editTable .FarmCode input", item.FarmCode);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Location");
                    exec = this.setValueOfElement("#editTable .Location select", item.Location);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> CattleCount");
                    exec = this.setValueOfElement("#editTable .CattleCount input", item.CattleCount);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Ownership");
                    exec = this.setValueOfElement("#editTable .Ownership select", item.Ownership);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionType");
                    exec = this.setValueOfElement("#editTable .ProductionType select", item.ProductionType);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionMethod");
                    exec = this.setValueOfElement("#editTable .ProductionMethod select", item.ProductionMethod);
                        js.ExecuteScript(exec);

                        clickElement("#editTable .update-button button");
                        mDelay(m_pre.mSpeed*2);
                    }
                }
                catch (Exception e)
                {
                    // Logged and turned into -1, as in the other card methods.
                    mlog(e.Message);
                    return -1;
                }

            mDelay(m_pre.mSpeed);
            return 0;
        }
        //ProccessIII|CARD04
        private int ProccessStepIIICard04(clNeoi2016 m_pre)
        {
                //Card___________________________________________________________________________________
                mlog("Σηροτροφία");
                String exec = "";

                // Same open-or-delete choice as the other cards.
                if (this.remove_meletes == true)
                {
                    this.ProccessDeleteStepCards(m_pre);
                }
                else
                {
                    this.clickElement(cardPath);
                    mDelay(m_pre.mSpeed * 5);
                }

                try
                {
                    // Sets the same field list as card03 for each item, against the fourth card's
                    // tab.
                    foreach (clAA63Step03Itm02Card04 item in m_pre.Step03.itm02.card04)
                    {
                        clickElement("#addNewRow .addnew-button button");
                        mDelay(m_pre.mSpeed);

                    mlog("Logging property -> AA");
                    exec = this.setValueOfElement("#editTable .AA input", item.AA);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> FarmCode");
                    exec = this.setValueOfElement("#editTable .FarmCode input", item.FarmCode);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Location");
                    exec = this.setValueOfElement("#editTable .Location select", item.Location);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> CattleCount");
                    exec = this.setValueOfElement("#editTable .CattleCount input", item.CattleCount);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> Ownership");
                    exec = this.setValueOfElement("#editTable .Ownership select", item.Ownership);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionType");
                    exec = this.setValueOfElement("#editTable .ProductionType select", item.ProductionType);
                        js.ExecuteScript(exec);

                    mlog("Logging property -> ProductionMethod");
                    exec = this.setValueOfElement("#editTable .ProductionMethod select", item.ProductionMethod);
                        js.ExecuteScript(exec);

                        clickElement("#editTable .update-button button");
                        mDelay(m_pre.mSpeed*2);
                    }
                }
                catch (Exception e)
                {
                    // Logged and turned into -1, as in the other card methods.
                    mlog(e.Message);
                    return -1;
                }

            mDelay(m_pre.mSpeed);
            return 0;
        }
        //Process business plan
        private int ProccessStepIV(clNeoi2016 m_pre)
        {
            // Without itm01 data nothing is filled or saved; only #naviImage1 is clicked.
            if (m_pre.Step04.itm01 != null)
            {
                //wait until load
                this.waitMore.Until(d => d.FindElements(By.Id("loadingInfo")).FirstOrDefault().Displayed == false);
                mDelay(m_pre.mSpeed);
                mlog("1. [ΒΑΣΙΚΑ ΣΤΟΙΧΕΙΑ ΕΠΙΧΕΙΡΗΜΑΤΙΚΟΥ ΣΧΕΔΙΟΥ]");

                //Card___________________________________________________________________________________
                if (m_pre.Step04.itm01.card01 != null)
                {
                    // A failure here returns before the save click, as in ProccessStepIII.
                    if(this.ProccessStepIVaCard01(m_pre) < 0) return -1;
                }
                //Card___________________________________________________________________________________

                mDelay(m_pre.mSpeed);
                // Saves the business-plan step once after its single card.
                this.driver.FindElement(By.XPath("//button[@id='WizardActivitySaveControl1_imgSaveControl1']")).Click();
                mlog("Αποθήκευση");
            }

            // Reached also when itm01 is absent.
            clickElement("#naviImage1");
            return 0;
        }
        //Proccess of step IV|CARD01
        private int ProccessStepIVaCard01(clNeoi2016 m_pre)
        {
            //wait until load
            this.waitMore.Until(d => d.FindElements(By.Id("loadingInfo")).FirstOrDefault().Displayed == false);
            // Waits for the loading indicator a second time, since the caller's wait came before a
            // pause and the card may reload on its own.
            mDelay(m_pre.mSpeed);

            mlog("Σύντομη περιγραφή επιχειρηματικού σχεδίου");
              
            clAA63Step04Itm01Card01 item;
            String exec = "";

            try
            {
                // card01 here is a single object, not a list, so exactly one existing row is
                // edited.
                item = m_pre.Step04.itm01.card01;
                // Clicks the first button in the data table's body to edit the existing row
                // instead of adding one.
                clickElement("#dataTable tbody button");
                mDelay(m_pre.mSpeed);

                mlog("Logging property -> Comments3");
                // Targets a textarea, not an input; setValueOfElement sets its value in the same
                // way.
                exec = this.setValueOfElement("#editTable .Comments3 textarea", item.Comments3);
                js.ExecuteScript(exec);

                // Commits the edit; any exception before this point skips it and returns -1.
                clickElement("#editTable .update-button button");
            }
            catch (Exception e)
            {
                mlog(e.Message);
                return -1;
            }

            mDelay(m_pre.mSpeed);
            return 0;
        }
       
        //Load Settings
        private clNeoi2016 LoadSettings()
        {

            // Starts from a default object, which is replaced only if deserialization succeeds.
            clNeoi2016 m_pre = new clNeoi2016();
            String myXml = "";
            // The settings file is looked for beside the executable, not in the working directory.
            if (!File.Exists(Path.Combine(Application.StartupPath, "sample.xml")))
            {
                String msg = "Δεν βρέθηκε το αρχείο sample.xml! H εφαρμογή θα τερματιστεί!";
                this.mlog(msg);
                MessageBox.Show(msg, "Προσοχή!",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                Application.Exit();
            }

            // The whole file is read into a string first, then deserialized from a StringReader.
            using (StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, "sample.xml")))
            {
                myXml = sr.ReadToEnd();
            }

            // The XML must match the shape of clNeoi2016; elements the serializer does not map are
            // ignored, and missing ones leave their members at default values.
            XmlSerializer s = new XmlSerializer(typeof(clNeoi2016));

            using (TextReader t = new StringReader(myXml))
            {
                try
                {
                    // Members left null here, such as Step03 or Step04, are what the handler's
                    // null checks use to skip whole steps.
                    m_pre = (clNeoi2016)s.Deserialize(t);
                }
                catch (Exception e)
                {
                    this.mlog(e.Message);
                    String msg = "Tο αρχείο sample.xml δεν έχει την αναμενόμενη μορφή!" +
                        Environment.NewLine +
                        e.Message + 
                        Environment.NewLine +
                        "H εφαρμογή θα τερματιστεί!";
                    MessageBox.Show(msg,"Προσοχή!",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    Application.Exit();
                    // Rethrows after the message so the click handler gets no settings object and
                    // the run does not continue with defaults.
                    throw;
                }
            }

            return m_pre;
        }
        //Load Drivers
        private void LoadDrivers(clNeoi2016 m_pre)
        {

            ChromeOptions chromeOptions = new ChromeOptions();

            // Hides the driver's console window and startup text; used only on the Chrome branch.
            var driverService = ChromeDriverService.CreateDefaultService();
            driverService.SuppressInitialDiagnosticInformation = true;
            driverService.HideCommandPromptWindow = true;

            // Exact, case-sensitive match: "chrome" or "firefox"; any other value, including empty
            // or missing, falls through to Internet Explorer.
            if (m_pre.mBrowser == "chrome")
            {
                this.driver = new ChromeDriver(driverService, chromeOptions);
            }
            else if (m_pre.mBrowser == "firefox")
            {
                this.driver = new OpenQA.Selenium.Firefox.FirefoxDriver();
            }
            else 
            {
                this.driver = new OpenQA.Selenium.IE.InternetExplorerDriver();
                // Only the Internet Explorer driver gets a 50-second implicit wait, which also
                // lengthens failed FindElement calls such as those in IsElementPresent.
                this.driver.Manage().Timeouts().ImplicitWait = new TimeSpan(0, 0, 50);
            }

            // Both waits poll the same driver; wait is for elements to appear, waitMore for the
            // loading indicator to hide.
            this.wait = new OpenQA.Selenium.Support.UI.WebDriverWait(this.driver, TimeSpan.FromSeconds(30));
            this.waitMore = new OpenQA.Selenium.Support.UI.WebDriverWait(this.driver, TimeSpan.FromSeconds(180));

            // The as-cast yields null for a driver without script support; every driver used here
            // implements it.
            this.js = this.driver as OpenQA.Selenium.IJavaScriptExecutor;
        }

        //mlog Log
        private void mlog(String s)
        {
            // Writes to the on-screen log first, then to the file.
            this.txtLog.AppendText(s + Environment.NewLine);
            // Lets the form repaint and show the new line, since the run blocks the UI thread
            // between pauses.
            Application.DoEvents();

            // One file per day, named from a two-digit year, month and day, so runs on the same
            // day share a file.
            string logName = "Log_" + DateTime.Now.ToString("yy.MM.dd") + ".txt";
            string currentPah = Path.Combine(Application.StartupPath, logName);
            // Opened in append mode with UTF-8 and closed on every call, so each line is on disk
            // as soon as it is logged.
            StreamWriter sw = new StreamWriter(currentPah, true, Encoding.UTF8);
            s = DateTime.Now.ToString("yy.MM.dd HH:mm:ss") + " " + s;
            sw.WriteLine(s);
            sw.Close();
        }

        //my Delay
        private void mDelay(int aDelay = 1000)
        {
            // Blocks the calling thread, which here is the UI thread; the default of 1000 applies
            // only when no argument is passed.
            Thread.Sleep(aDelay);
        }

        //Element Manipulation
        private String setValueOfElement(String elem, String mValue)
        {
            // Escapes backslash first, then backtick and "${", so the value can sit inside the
            // JavaScript template literal below; for example a`b becomes a\`b, and null becomes an
            // empty string.
            mValue = (mValue ?? "").Replace("\\", "\\\\").Replace("`", "\\`").Replace("${", "\\${");
            // The selector is placed inside single quotes as is, so it must not contain a single
            // quote; only the first match, ctl[0], gets the value, and a selector that matches
            // nothing makes the script fail when run.
            String exec = @" 
                    var ctl = document.querySelectorAll('" + elem +@"');

                    var idx = -1;

                    for ( i = 0; i < ctl.length; i++) {                      
                      //if(ctl[i].innerText == 'ΣΤΟΙΧΕΙΑ ΔΙΚΑΙΟΥΧΟΥ – ΦΟΡΕΑ'){
                      //   idx = i;
                      //   break;                      
                      // }
                    }
                    
                    //if(idx >=0 ){
                    //  ctl[idx].click();                      
                    //}
                    ctl[0].value = `" + mValue + @"`;
                    ";
                    
            return exec;
        }
        private void clickElement(String selector)
        {
            // Clicks the first element matching the selector without waiting for it; a missing
            // element makes the script fail and ExecuteScript throw.
            String exec = @"var ctl = document.querySelectorAll('" + selector + @"');                   
                    ctl[0].click();";
                    
            // Runs immediately, so callers put a pause or wait before it when the page may still
            // be loading.
            this.js.ExecuteScript(exec);
        }
        private void clickStep(String stepName)
        {
            //Wait until ready steps load
            this.wait.Until(d => d.FindElements(By.Id("stepsTable")).Count > 0);

            IWebElement steps = driver.FindElement(By.Id("stepsTable"));
            // Every link in the steps table is checked in order and its text logged, up to and
            // including the match.
            IList<IWebElement> elements = steps.FindElements(By.TagName("a"));

            mlog("STEPS");
            foreach (IWebElement el in elements)
            {
                // Links with null text are logged as "null" and skipped.
                if (el.Text == null)
                {
                    mlog("null");
                    continue;
                }

                mlog(el.Text);


                // The comparison trims the page text but not stepName; when nothing matches, the
                // method ends without clicking and without error.
                if (el.Text.Trim() == stepName)
                {
                    el.Click();
                    break;
                }
                
            }
        }
        //Elements Manipulations
        private bool checkElementExists(String elementId)
        {
            // Returns true when at least one element has the id; any exception is logged and gives
            // false.
            try
            {
                if (this.driver.FindElements(By.Id(elementId)).Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.mlog(ex.Message);        
            }            
            return false;
        }

        private void sEAA_Load(object sender, EventArgs e)
        {
            // Builds the window title from the product name and version.
            this.Text = string.Format(Application.ProductName + " - v.{0}",
                Application.ProductVersion);
        }
        private void GoToAddNew(clNeoi2016 m_pre, String mURL)
        {
            // Opens the given URL, then clicks the first input whose default value equals the
            // literal text; when none matches, the script does nothing.
            mlog("Procedure Started");
            driver.Navigate().GoToUrl(mURL);
            this.mDelay(m_pre.mSpeed);
            
            //Start Process
            string exec = @" 
                    var ctl = document.getElementsByTagName('input');

                    var idx = -1;

                    for ( i = 0; i < ctl.length; i++) {
                      console.log(ctl[i].defaultValue);
                      if(ctl[i].defaultValue == 'Συνέχεια'){
                         idx = i;
                         break;                      
                       }
                    }
                    
                    if(idx >=0 ){
                      ctl[idx].click();                      
                    }
                    
                    ";

            // Runs once with no retry, after a single pause of mSpeed.
            js.ExecuteScript(exec);
        }
        private void GoToEdit(clNeoi2016 m_pre)
        {
            // Clicks the first cspbItm element whose innerText equals the literal exactly; unlike
            // ClickAndGo it does not wait and uses exact matching, not prefix matching.
            this.mDelay(m_pre.mSpeed);

            //Start Process
            string exec = @" 
                    var ctl = document.getElementsByClassName('cspbItm');

                    var idx = -1;

                    for ( i = 0; i < ctl.length; i++) {                      
                      if(ctl[i].innerText == 'Επεξεργασία'){
                         idx = i;
                         break;                      
                       }
                    }
                    
                    if(idx >=0 ){
                      ctl[idx].click();                      
                    }
                    
                    ";

            js.ExecuteScript(exec);
        }
        private void GoToMainPanel(clNeoi2016 m_pre) 
        {
            // Fixed portal address; the login fields below are found by their ids on that page.
            string mURL = "https://www.ependyseis.gr/mis/";
            mlog("Procedure Started");
               

            driver.Navigate().GoToUrl(mURL);
            this.mDelay(m_pre.mSpeed);
            
            // Username and password go in as script arguments rather than being joined into the
            // script, so no quoting or escaping is needed.
            js.ExecuteScript("document.getElementById('LoginControl1_txtLoginName').value = arguments[0];", m_pre.mUsername);
            js.ExecuteScript("document.getElementById('LoginControl1_txtPassword').value = arguments[0];", m_pre.mPassword);
            // The login click is not checked; "Logged In!" is logged after one pause whether or
            // not the login worked.
            js.ExecuteScript("document.getElementById('LoginControl1_btnLogin').click();");


            this.mDelay(m_pre.mSpeed);
            mlog("Logged In!");
        }
        private void ClickAndGo(clNeoi2016 m_pre, String el, String tx)
        {
            // Waits until at least one element of the class exists, then scans them all in page
            // order.
            this.wait.Until(d => d.FindElements(By.ClassName(el)).Count > 0);

            List<IWebElement> menu = this.driver.FindElements(By.ClassName(el)).ToList();

            foreach (IWebElement header in menu)
            {
                this.mlog(header.Text);
                // Matches when the text begins with tx; a null tx becomes "" and IndexOf("") is 0,
                // so the first element would be clicked.
                if (header.Text.IndexOf(tx ?? "") == 0)
                {
                    // Stops after the first match; when none match, nothing is clicked and no
                    // error is raised.
                    header.Click();
                    break;
                }
            }
        }

        private void ProccessDeleteStepCards(clNeoi2016 m_pre)
        {
            // Opens the card tab named by cardPath and waits for its records to reload before
            // looking for rows.
            this.clickElement(this.cardPath);
            mDelay(m_pre.mSpeed * 5);

            //Confirm records reloaded
            this.waitMore.Until(d => d.FindElements(By.Id("loadingInfo")).FirstOrDefault().Displayed == false);

            //Check For card existance
            if (this.IsElementPresent(By.XPath(this.btnTrash + "[1]")))
            {
                // Runs only when at least one trash icon matches, so an empty card is left as it
                // is.
                this.DeleteMeletesStepIII(m_pre, this.btnTrash, this.btnConfirmYes);
            }
               
        }
        private bool IsElementPresent(By by)
        {
            // FindElement throws NoSuchElementException when nothing matches, which is turned into
            // false; other exceptions propagate to the caller.
            try
            {
                this.driver.FindElement(by);
                return true;
            }
            catch (NoSuchElementException)
            {
                return false;
            }
        }
        private void DeleteMeletesStepIII(clNeoi2016 m_pre, string btns, string btns_yes)
        {

            // All icons are collected once before any deletion, and each is then used only through
            // its id attribute.
            IList<IWebElement> deleteIcons = driver.FindElements(By.XPath(btns));

            //List numbers of delete icons
            int i = 1;
            foreach (IWebElement link in deleteIcons)
            {
                // Finds the table row whose id contains the icon's id and clicks the button in its
                // eleventh cell, which opens the delete confirmation.
                driver.FindElement(By.XPath("*//tr[contains(@id, '"+ link.GetAttribute("id").ToString() +"')]/td[11]/button")).Click();

                mDelay(m_pre.mSpeed);
                // Confirms in the panel given by btns_yes, which the caller has set to the current
                // card's panel.
                driver.FindElement(By.XPath(btns_yes)).Click();


                // The counter starts at 1 and counts confirmed deletions for the log.
                this.mlog("Διαγραφή Εγγραφής: " + i++);
                mDelay(m_pre.mSpeed*2);
            }

        }
    }
}
