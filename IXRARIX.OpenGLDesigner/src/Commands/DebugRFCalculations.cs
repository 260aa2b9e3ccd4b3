/*
 * Runs an interactive, click-by-click RF signal-loss calculation in the OpenGL designer and draws
 * the results as preview entities. An RFManager is created on the first calculation click and kept
 * in a field. Later clicks in the calculation step advance it through direct losses, grid
 * obstruction losses and diffraction passes, and each stage's time goes into calcTimes, whose
 * count and sum also bound the passes. Right-clicks move through the steps: first a
 * device-selection view that breaks down the loss from the displayed radio, then repeater passes
 * and their own selection view, while arrow keys cycle the displayed radio. Property setters
 * redraw at once, and DisableProperties locks the inputs already copied into the manager.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.BaseDesigner.RadioFrequency;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Point = IXRARIX.BaseDesigner.Drawing.Point;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Command to visualize the signal strenghth of every radio design to every grid spot
    /// </summary>
    [DisplayName("Calculate RF Signal")]
    class DebugRFCalculations : baseOpenGLCommand
    {
        #region Public Properties
        /// <summary>
        /// Distance between grid points (in feet)
        /// </summary>
        [Browsable(true),
        DisplayName("Grid Resolution"),
        Description("Distance between grid points (in feet)")]
        public double GridResolution { get; set; } = 5;

        /// <summary>
        /// Maximum time the calculations to take. Note this is checked after a single pass, so it will go over as long as a full pass finishes
        /// </summary>
        [Browsable(true),
        DisplayName("Timeout"),
        Description("Max time spent on calculations (in sec)")]
        public double Timeout { get; set; } = 60;

        //passes defined in the RFManager
        int maxRuns = 15;
        /// <summary>
        /// Maximum number of passes allowed to be done. INCLUDES DIRECT PASS
        /// </summary>
        [Browsable(true),
        DisplayName("Max Passes"),
        Description("Max calculation passes (Includes Direct Pass)")]
        public int MaxRuns
        {
            get { return maxRuns; }
            set
            {
                // Negative input is stored as its magnitude, so -3 becomes 3. A manager that
                // already exists gets the new limit at once; one created later takes it from
                // maxRuns in CalculateDirectResults.
                maxRuns = Math.Abs(value);
                if (rfManager != null)
                {
                    rfManager.MaxDiffractionPasses = maxRuns;
                }
            }
        }

        /// <summary>
        /// M in M*sin(a/2) + B
        /// </summary>
        [Browsable(true),
        DisplayName("Diffraction Loss Coeff."),
        Description("M in M * sin(a/2) + B")]
        public double DiffLossCoeff { get; set; } = 24;

        /// <summary>
        /// B in M*sin(a/2) + B
        /// </summary>
        [Browsable(true),
        DisplayName("Diffraction Loss Const."),
        Description("B in M * sin(a/2) + B")]
        public double DiffLossConst { get; set; } = 1;

        /// <summary>
        /// A in 1-10^(-A*(B^(h/lambda)))
        /// </summary>
        [Browsable(true),
        DisplayName("First Gap Factor Coeff."),
        Description("A in 1-10^(-A*(B^(h/lambda)))")]
        public double GFCoeffA { get; set; } = 3.4;

        /// <summary>
        /// B in 1-10^(-A*(B^(h/lambda)))
        /// </summary>
        [Browsable(true),
        DisplayName("Second Gap Factor Coeff."),
        Description("B in 1-10^(-A*(B^(h/lambda)))")]
        public double GFCoeffB { get; set; } = 0.52;

        /// <summary>
        /// Losses at or below this are drawn green. The comparisons use &lt;=, so a loss of exactly
        /// 90 counts as strong.
        /// </summary>
        private double strongSignalCutoff = 90;
        /// <summary>
        /// Max dB loss to be considered strong signal
        /// </summary>
        [Browsable(true),
        DisplayName("Strong Signal Cutoff"),
        Description("max dB loss considered to be strong")]
        public double StrongSignalCutoff
        {
            get { return strongSignalCutoff; }
            set
            {
                strongSignalCutoff = value;
                // Redraws so the grid colours follow the new cutoff; before any calculation
                // rfManager is null and ShowRadioGrid returns without drawing. The manager's own
                // cutoff is only copied in CalculateDirectResults, so views that read
                // rfManager.StrongSignalCutoff keep the value from creation.
                ShowRadioGrid();
            }
        }

        /// <summary>
        /// Losses above the strong cutoff and at most this value are yellow, anything higher is
        /// red: with the defaults 95 dB is yellow and 110 dB is red.
        /// </summary>
        private double weakSignalCutoff = 108;
        /// <summary>
        /// Max dB loss to be considered weak signal
        /// </summary>
        [Browsable(true),
        DisplayName("Weak Signal Cutoff"),
        Description("max dB loss considered to be weak")]
        public double WeakSignalCutoff
        {
            get { return weakSignalCutoff; }
            set
            {
                weakSignalCutoff = value;
                // Same redraw as the strong cutoff; the manager's copy is not updated here either.
                ShowRadioGrid();
            }
        }

        /// <summary>
        /// How many decimals are shown for results
        /// </summary>
        [Browsable(true),
        DisplayName("Number of Decimals Shown"),
        Description("Max calculation passes (Includes Direct Pass")]
        public int ResultDecimals
        {
            get => resultDecimals;
            set
            {
                // Math.Round rejects a negative digit count, so the magnitude is stored instead.
                resultDecimals = Math.Abs(value);
                ShowSelectedResult();
            }
        }

        /// <summary>
        /// When false, grid points are not added to the preview, but their colours are still set.
        /// </summary>
        private bool showPoints = true;
        /// <summary>
        /// Pick to show or hide crosshairs at each grid
        /// </summary>
        [Browsable(true),
        DisplayName("Show Crosshairs"),
        Description("Show/Hide grid crosshairs")]
        public bool ShowPoints
        {
            get => showPoints;
            set
            {
                showPoints = value;
                ShowSelectedResult();
            }
        }

        /// <summary>
        /// When false, the numeric loss labels at grid points are left out of the grid views.
        /// </summary>
        private bool showValues = true;
        /// <summary>
        /// Pick to show or hide values at each grid
        /// </summary>
        [Browsable(true),
        DisplayName("Show Values"),
        Description("Show/Hide grid values")]
        public bool ShowValues
        {
            get { return showValues; }
            set
            {
                showValues = value;
                ShowSelectedResult();
            }
        }

        /// <summary>
        /// Read only by ShowSelectedResult; if it is false when the full calculation finishes,
        /// HandleMouseUp disables its property entry.
        /// </summary>
        private bool showPath = true;
        /// <summary>
        /// Pick to show or hide the diffraction path for the selected location
        /// </summary>
        [Browsable(true),
        DisplayName("Show Diffraction Path"),
        Description("Show/Hide diffraction path for selected location")]
        public bool ShowPath
        {
            get { return showPath; }
            set
            {
                showPath = value;
                ShowSelectedResult();
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="designer"></param>
        public DebugRFCalculations(OpenGLDesigner designer) : base(designer)
        {
            // Fills the base command's identity fields. StatusBarName must be set before
            // DefineSteps, because every step prompt interpolates it when the step is built.
            _id = 139;
            _name = "DebugRFCalculations";
            _shortcutKey = "rf";
            StatusBarName = "CALCULATE RF SIGNAL";
            showEndButton = true;
            DefineSteps();
        }

        #region Steps

        /// <summary>
        /// Backing field for ResultDecimals; 0 rounds labels to whole dB, so 93.6 shows as 94.
        /// </summary>
        private int resultDecimals = 0;

        /// <summary>
        /// Basepoint/calc step for the first passes
        /// </summary>
        OperationStep CalculationStep;

        /// <summary>
        /// First, basic type selection step
        /// </summary>
        SelectionStep SingleResultStep;

        /// <summary>
        /// Second, repeat selection step for singles and repeated passes
        /// </summary>
        RepeatStep RepeatSingleResultStep;

        /// <summary>
        /// First, basic type selection step for repeated passes
        /// </summary>
        SelectionStep SingleRepeaterResultStep;

        /// <summary>
        /// Second, repeat selection step for singles and repeated passes
        /// </summary>
        RepeatStep RepeatSingleRepeaterResultStep;

        /// <summary>
        /// Calc step for the repeater passes
        /// </summary>
        OperationStep RepeaterCalculationStep;

        /// <summary>
        /// One entry per repeater stage: the first is the failure count stored when leaving
        /// SingleResultStep, then each left-click pass appends its remaining count. The left-click
        /// pass only runs while the last entry is above zero.
        /// </summary>
        List<int> remainingBadRepeaterDevicesCounts;

        /// <summary>
        /// Creates the steps of the command
        /// </summary>
        void DefineSteps()
        {
            // Left-click advances one calculation stage per click; right-click runs everything
            // left and moves on.
            CalculationStep = new OperationStep("CalculationStep", $"{StatusBarName} - Left-click to run the direct calculations, Right-click to run all calcs", this);

            // Window selection is off so a click picks a single device, which ShowSelectedResult
            // needs.
            SingleResultStep = new SelectionStep(this, BaseCommand.StatusTypes.InProgress, $"{StatusBarName} - Select a device to see results. Press left or right to change radio", "Select")
            {
                allowWindowSelect = false
            };

            // Built over SingleResultStep with the same selection role; its prompt mentions
            // starting repeater calcs with a right-click.
            RepeatSingleResultStep = new RepeatStep(SingleResultStep, this, BaseCommand.StatusTypes.InProgress, $"{StatusBarName} - Select a different device to see results. Press left or right to change radio. Right-click to start repeater calcs", "GetBasepoint", 1);

            // Entered from SingleResultStep once assignments and the failure count are prepared.
            RepeaterCalculationStep = new OperationStep("RepeaterCalculationStep", $"{StatusBarName} - Left-click to run a repeater pass, Right-click to run all repeater calcs", this);

            SingleRepeaterResultStep = new SelectionStep(this, BaseCommand.StatusTypes.InProgress, $"{StatusBarName} - Select a device to see results. Press left or right to change radio", "Select")
            {
                allowWindowSelect = false
            };

            // Counterpart of RepeatSingleResultStep for the repeater results.
            RepeatSingleRepeaterResultStep = new RepeatStep(SingleRepeaterResultStep, this, BaseCommand.StatusTypes.InProgress, $"{StatusBarName} - Select a different device to see results. Press left or right to change radio", "GetBasepoint", 1);

            // HandleMouseUp moves by index: CalculationStep (0) to SingleResultStep (1) with
            // stepID++, then stepID += 2 to RepeaterCalculationStep (3), then stepID++ to
            // SingleRepeaterResultStep (4). Reordering this list breaks those moves; indices 2 and
            // 5 are skipped by them.
            steps = new List<OperationStep>()
            {
                CalculationStep,
                SingleResultStep,
                RepeatSingleResultStep,
                RepeaterCalculationStep,
                SingleRepeaterResultStep,
                RepeatSingleRepeaterResultStep
            };
        }
        #endregion

        #region Intermediates
        /// <summary>
        /// Instance of RFManager
        /// </summary>
        RFManager rfManager;

        /// <summary>
        /// Rebuilt at every click in the repeater step: maps each radio to the receivers it
        /// currently has repeater paths for, or to itself when no paths exist yet.
        /// </summary>
        Dictionary<ProductInsert, List<ProductInsert>> previousRepeaters;

        /// <summary>
        /// Repeater lists for each radio
        /// </summary>
        Dictionary<ProductInsert, List<ProductInsert>> failedDevicesRepeaters = new Dictionary<ProductInsert, List<ProductInsert>>();

        ProductInsert[] PreviousBadRepeaterDevices = new ProductInsert[0];

        /// <summary>
        /// Index of the radio that is currently being displayed (Starts at 0)
        /// </summary>
        int displayedRadio;

        /// <summary>
        /// Seconds per timed stage in order: direct pass, obstruction pass, one entry per
        /// diffraction pass, the compile, then repeater passes. Its Count serves as a pass counter
        /// and its Sum as elapsed time against Timeout, so it is cleared in Start and before the
        /// repeater stage.
        /// </summary>
        List<double> calcTimes = new List<double>();

        /// <summary>
        /// Shared by every timed stage; most stages call Restart so earlier time isn't carried into
        /// the next reading.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Shows if the previous pass of diffractions saw any changes to the results
        /// </summary>
        bool changed = true;

        /// <summary>
        /// Device checked for each radio
        /// </summary>
        Dictionary<ProductInsert, ProductInsert> devicesTested = new Dictionary<ProductInsert, ProductInsert>();
        #endregion

        #region Displayed results
        Font labelFont;
        Vector3 labelOffset;
        #endregion

        #region Mouse Events

        /// <summary>
        /// Handler for the mouse when an event needs to occur
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // Clears earlier notifications so the bar only reports the outcome of this click.
            designer.UI.CancelNotifications();

            if (currentStep == CalculationStep)
            {
                // Marks the UI busy during the calculations; the matching ShowUIBusy(false, false)
                // is reached after both buttons, including after a caught exception.
                designer.UI.ShowUIBusy(true, true);
                designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Calculating...");

                //left click, run pass by pass
                //right click, run all passes
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    try
                    {
                        //on first click, do direct calcs. give grid results for devices to test
                        if (rfManager == null)
                        {
                            // First left-click: a null manager means nothing has run yet, so the
                            // direct pass builds it and gives the only calcTimes entry.
                            CalculateDirectResults();

                            designer.UI.ShowNotificationBar($"Calculations completed in {calcTimes.First():0.00} seconds.");

                            designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Left-click to run grid obstruction pass, Right-click to run all remaining calcs, Press left or right to change radio");

                            ShowRadioGrid();
                        }
                        //first, do obstructions and show results
                        else if (rfManager.DiffractionGridObstructionLosses.Count == 0)
                        {
                            // An empty obstruction dictionary marks that this pass has not run, so
                            // the second left-click runs it and shows the obstruction lines
                            // instead of the radio grid.
                            stopwatch.Restart();
                            rfManager.CalculateGridObstructionLosses();
                            stopwatch.Stop();
                            calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);

                            designer.UI.ShowNotificationBar($"Calculations completed in {calcTimes.Last():0.00} seconds.");

                            designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Left-click to run a diffraction pass, Right-click to run all remaining calcs, Press left or right to change radio");

                            ShowObstructionLosses();
                        }
                        //second, do the first passes and show results
                        //the max runs inside the rfmanager only count diffraction passes
                        else if (changed && calcTimes.Count < MaxRuns + 2 && calcTimes.Sum() < Timeout)
                        {
                            stopwatch.Restart();
                            // Results are compiled after every single pass so each intermediate
                            // state can be viewed; the compile time is counted in the same
                            // calcTimes entry.
                            changed = rfManager.CalculateDiffractionPassRadios();
                            rfManager.CalculateResultsAllRadios2AllDevices();
                            stopwatch.Stop();
                            calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);

                            designer.UI.ShowNotificationBar($"Calculations completed in {calcTimes.Last():0.00} seconds.");

                            designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Left-click to run a diffraction pass, Right-click to run all remaining calcs, Press left or right to change radio");

                            ShowRadioGrid();
                        }
                        else
                        {
                            // Nothing left to run for left-clicks; the right-click path then only
                            // compiles results and moves on.
                            designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - All diffractions complete, Right-click to review results, Press left or right to change radio");
                        }
                    }
                    catch (Exception err)
                    {
                        designer.UI.ShowNotificationBar("RF Calculations could not be made: " + err.Message, AppUIController.NotificationType.Error);
                    }
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    try
                    {
                        //do direct calcs
                        if (rfManager == null)
                        {
                            // Right-click continues from wherever the left-clicks stopped; each
                            // stage is skipped if it already ran.
                            CalculateDirectResults();
                        }

                        if (rfManager.DiffractionGridObstructionLosses.Count == 0)
                        {
                            stopwatch.Restart();
                            // Same obstruction pass as the left-click path, but without drawing
                            // the obstruction lines.
                            rfManager.CalculateGridObstructionLosses();
                            stopwatch.Stop();
                            calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);
                        }

                        //do all passes
                        while (changed && calcTimes.Count < MaxRuns + 2 && calcTimes.Sum() < Timeout)
                        {
                            // Unlike left-clicks, passes here are not compiled one by one; a
                            // single compile follows the loop, so the timeout check sees pass
                            // times only.
                            stopwatch.Restart();
                            changed = rfManager.CalculateDiffractionPassRadios();
                            stopwatch.Stop();
                            calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);
                        }
                        //compile all results
                        stopwatch.Restart();
                        rfManager.CalculateResultsAllRadios2AllDevices();
                        stopwatch.Stop();
                        calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);
                        // Count - 3 removes the direct, obstruction and compile entries: 2 + 4
                        // passes + 1 compile = 7 entries reports 4 passes. The sum includes stages
                        // run by earlier left-clicks.
                        designer.UI.ShowNotificationBar($"{calcTimes.Count() - 3} diffraction passes done in {calcTimes.Sum():0.00} seconds.");

                        //go to next step
                        stepID++;
                        // stepID goes from 0 to 1, entering SingleResultStep.
                        currentStep = steps[stepID];
                        currentStep.Begin();

                        if (!ShowPath)
                        {
                            // Locks the path toggle once it is off after the full run, since
                            // turning it on later would draw diffraction chains from the selection
                            // view.
                            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
                                .Where(x => x.MyProperty.Name == "Show Diffraction Path")
                                .FirstOrDefault().Enabled = false;

                            designer.PropertyPanel.Refresh();
                        }
                    }
                    catch (Exception err)
                    {
                        designer.UI.ShowNotificationBar("RF Calculations could not be made: " + err.Message, AppUIController.NotificationType.Error);
                    }
                    //show results
                    ShowRadioGrid();
                }

                designer.UI.ShowUIBusy(false, false);

            }
            else if (currentStep == RepeaterCalculationStep)
            {
                designer.UI.ShowUIBusy(true, true);
                designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Calculating...");

                //set the repeaters
                previousRepeaters = new Dictionary<ProductInsert, List<ProductInsert>>();

                // Snapshot of repeater receivers per radio taken before this click's pass runs.
                if (rfManager.RepeaterPaths != null && rfManager.RepeaterPaths.Count() > 0)
                {
                    foreach (KeyValuePair<ProductInsert, ConcurrentDictionary<ProductInsert, List<ProductInsert>>> pair in rfManager.RepeaterPaths)
                    {
                        previousRepeaters[pair.Key] = pair.Value.Keys.ToList();
                    }
                }
                //if the paths aren't there, just set the radio itself
                else
                {
                    foreach (ProductInsert radio in rfManager.Radios)
                    {
                        previousRepeaters[radio] = new List<ProductInsert>() { radio };
                    }
                }

                // Left-click runs one repeater pass only while the last recorded count of devices
                // needing work is above zero.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    //run the next pass if needed
                    if (remainingBadRepeaterDevicesCounts.Last() > 0)
                    {
                        stopwatch.Restart();

                        //remove before calc
                        devicesTested = new Dictionary<ProductInsert, ProductInsert>();

                        // These counters fill the notification text, and remaining is appended to
                        // remainingBadRepeaterDevicesCounts for the next left-click's check.
                        int numberFixed = 0;
                        int remaining = 0;
                        int failedAfterFirst = 0;
                        int failedAfterSecond = 0;
                        rfManager.CalculateRepeaters();

                        // Stopped before compiling, so the recorded time covers only the repeater
                        // search.
                        stopwatch.Stop();

                        // Merges the repeater results so ShowRepeaterGrid can read
                        // RepeatedRadio2DeviceResults.
                        rfManager.CompileAllRepeatedRadio2DeviceResults();

                        calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);

                        designer.UI.ShowNotificationBar($"Calculations completed in {calcTimes.Last():0.00} seconds. Fixed {numberFixed} device(s), {remaining} device(s) left to check, {failedAfterFirst} device(s) failed first pass, {failedAfterSecond} device(s) failed second pass.");

                        remainingBadRepeaterDevicesCounts.Add(remaining);

                        designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Left-click to run a repeater pass, Right-click to run all remaining calcs, Press left or right to change radio");
                    }
                    else
                    {
                        designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - All repeater calculations complete, Right-click to review results, Press left or right to change radio");
                    }

                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    try
                    {
                        stopwatch.Restart();

                        int numberFixed = 0;
                        int failedRepeaters = 0;

                        rfManager.CalculateRepeaters();

                        stopwatch.Stop();

                        rfManager.CompileAllRepeatedRadio2DeviceResults();

                        calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);

                        // calcTimes was cleared on leaving SingleResultStep, so Count covers only
                        // repeater passes: two left-click passes plus this one report 3.
                        designer.UI.ShowNotificationBar($"Completed {calcTimes.Count} passes in {calcTimes.Sum():0.00} seconds. Fixed {numberFixed} device(s), {failedRepeaters} devices(s) failed");
                        designer.UI.RaiseUpdateUIStatus1($"{StatusBarName} - Press left or right to change radio, Right-click to review results");
                    }
                    catch (Exception err)
                    {
                        designer.UI.ShowNotificationBar("Repeater Calculations could not be made: " + err.Message, AppUIController.NotificationType.Error);
                    }

                    //go to next step
                    stepID++;
                    // stepID goes from 3 to 4, entering SingleRepeaterResultStep, even when the
                    // calculation threw.
                    currentStep = steps[stepID];
                    currentStep.Begin();
                }

                designer.UI.ShowUIBusy(false, false);

                //show results
                ShowRepeaterGrid();
            }
            else if (currentStep == SingleResultStep)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // Clears previous selections before the base handler picks the clicked entity,
                    // so selectedEntities holds at most the new pick for ShowSelectedResult.
                    OGdesigner.SelectedClear();
                    selectedEntities.Clear();
                    base.HandleMouseUp(e);

                    ShowSelectedResult();
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // Starts a fresh timing list so repeater pass counts and totals don't include
                    // the diffraction stages.
                    calcTimes.Clear();

                    //repeater stuff
                    remainingBadRepeaterDevicesCounts = new List<int>();
                    // The repeater calculations work from each radio's assigned and weak devices,
                    // so the assignments are filled in first. Every device weak from some radio is
                    // left for the first repeater pass.
                    rfManager.PopulateAllAssignments();
                    // Counts devices whose results have any radio above the strong cutoff: a
                    // device with losses 95 and 80 against a cutoff of 90 counts once. This seeds
                    // the first repeater pass check.
                    int numberOfFailures = rfManager.Radio2DeviceResults.Values.Count(losses => losses.Values.Any(loss => loss > rfManager.StrongSignalCutoff));
                    // Gives every radio an empty failure list without replacing lists kept from an
                    // earlier run.
                    foreach (ProductInsert device in rfManager.Radios)
                    {
                        if (!failedDevicesRepeaters.ContainsKey(device))
                        {
                            failedDevicesRepeaters[device] = new List<ProductInsert>();
                        }
                    }
                    remainingBadRepeaterDevicesCounts.Add(numberOfFailures);
                    // Jumps from index 1 to 3, skipping RepeatSingleResultStep and landing on
                    // RepeaterCalculationStep.
                    stepID += 2;
                    currentStep = steps[stepID];
                    currentStep.Begin();

                    // Called again because this path is reachable without CalculateDirectResults
                    // having run in this session.
                    DisableProperties();
                }
            }
            else if (currentStep == SingleRepeaterResultStep)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    OGdesigner.SelectedClear();
                    selectedEntities.Clear();
                    base.HandleMouseUp(e);

                    ShowSelectedResult();
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // Final right-click finishes the command and clears the preview through
                    // Execute.
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Completed, "");
                    Execute();
                }
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Cycles the displayed radio with wrap-around only once a manager exists: with three
        /// radios, Left from 0 goes to 2 and Right from 2 goes to 0. Each change redraws through
        /// ShowSelectedResult, which falls back to the grid view when no single device is selected.
        /// </summary>
        public override bool HandleKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (rfManager != null)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Left)
                {
                    displayedRadio--;
                    if (displayedRadio < 0)
                    {
                        displayedRadio = rfManager.GetRadioCount() - 1;
                    }
                    ShowSelectedResult();
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                    displayedRadio++;
                    if (displayedRadio > rfManager.GetRadioCount() - 1)
                    {
                        displayedRadio = 0;
                    }
                    ShowSelectedResult();
                }
            }
            return base.HandleKeyUp(e);
        }
        #endregion

        #region Utility funcs

        /// <summary>
        /// Calculates only the direct paths for radios to grid
        /// </summary>
        void CalculateDirectResults()
        {
            try
            {
                // Copies the current property values into a new manager; later edits to the
                // coefficient and grid properties don't reach it, which is why DisableProperties
                // locks them afterwards.
                rfManager = new RFManager(designer.DesignerID)
                {
                    //set params
                    GFCoeffA = GFCoeffA,
                    GFCoeffB = GFCoeffB,
                    DiffLossCoeff = DiffLossCoeff,
                    DiffLossConst = DiffLossConst,
                    WeakSignalCutoff = weakSignalCutoff,
                    StrongSignalCutoff = strongSignalCutoff,
                    MaxDiffractionPasses = maxRuns
                };

                // Model, devices and the grid at GridResolution spacing are loaded before earlier
                // calc results are cleared and direct losses computed.
                rfManager.LoadGeometry();
                rfManager.LoadDevices();
                rfManager.GenerateGridPoints(GridResolution);
                rfManager.ClearRFCalcs();

                // Uses Start rather than Restart, so the reading adds to whatever time the
                // stopwatch already held.
                stopwatch.Start();

                rfManager.CalculateDirectLossesRadiosToGridPoints();
                // Direct losses go to both the grid points and the devices, giving the first view
                // of the radio grid and the device labels.
                rfManager.CalculateDirectLossesRadiosToDevicesDebug();

                stopwatch.Stop();
                calcTimes.Add(stopwatch.ElapsedMilliseconds / 1000d);

                DisableProperties();
            }
            catch (Exception err)
            {
                // On failure the manager may be left created but incomplete; the next click sees
                // it as non-null.
                designer.UI.ShowNotificationBar("RF Calculations could not be made: " + err.Message, AppUIController.NotificationType.Error);
            }
        }

        /// <summary>
        /// Sets all the properties that cant be set during calculations to be disabled
        /// </summary>
        void DisableProperties()
        {
            // Looks each entry up by display name, so these strings must match the DisplayName
            // attributes above. Cutoffs, decimals, display toggles, MaxRuns and Timeout stay
            // editable.
            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
            .Where(x => x.MyProperty.Name == "Grid Resolution")
            .FirstOrDefault().Enabled = false;

            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
            .Where(x => x.MyProperty.Name == "Diffraction Loss Coeff.")
            .FirstOrDefault().Enabled = false;

            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
            .Where(x => x.MyProperty.Name == "Diffraction Loss Const.")
            .FirstOrDefault().Enabled = false;

            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
            .Where(x => x.MyProperty.Name == "First Gap Factor Coeff.")
            .FirstOrDefault().Enabled = false;

            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList)
            .Where(x => x.MyProperty.Name == "Second Gap Factor Coeff.")
            .FirstOrDefault().Enabled = false;

            designer.PropertyPanel.Refresh();
        }

        /// <summary>
        /// Adds a generic text label with the desired color
        /// </summary>
        /// <param name="labelText"></param>
        /// <param name="basepoint"></param>
        /// <param name="color"></param>
        /// <param name="lbls"></param>
        void AddLbl(string labelText, Vector3 basepoint, Color color, ref List<Entity> lbls)
        {
            // Each label gets a new preview id and the shared labelFont, so Start must have set
            // labelFont before any label is built.
            Text lblResult = new Text(OGdesigner.PreviewId())
            {
                Content = labelText,
                Font = labelFont,
                Color = color,
                HorizontalAlignment = Text.HAlign.Left,
                VerticalAlignment = Text.VAlign.Bottom,
                Basepoint = basepoint
            };

            // The list is only appended to; callers add the whole list to the preview at once
            // afterwards.
            lbls.Add(lblResult);
        }

        /// <summary>
        /// Adds a devoce text label with number in text and optional offsets
        /// </summary>
        /// <param name="number"></param>
        /// <param name="basepoint"></param>
        /// <param name="lbls"></param>
        /// <param name="includeHitLocation"></param>
        void AddHitLbl(double number, Vector3 basepoint, ref List<Entity> lbls, bool includeHitLocation = false)
        {
            // Always formats two decimals, ignoring ResultDecimals, and lifts the number by
            // labelOffset so it sits above the marker.
            Text lblResult = new Text(OGdesigner.PreviewId())
            {
                Content = string.Format("{0:0.00}", number),
                Font = labelFont,
                Color = previewColor,
                HorizontalAlignment = Text.HAlign.Left,
                VerticalAlignment = Text.VAlign.Bottom,
                Basepoint = basepoint + labelOffset
            };

            lbls.Add(lblResult);

            if (includeHitLocation)
            {
                // Places an "x" exactly at the hit location, below the raised number label.
                Text hitLocation = new Text(OGdesigner.PreviewId())
                {
                    Content = "x",
                    Font = new Font(FontFamily.GenericSansSerif, 1.5f),
                    Color = previewColor,
                    HorizontalAlignment = Text.HAlign.Left,
                    VerticalAlignment = Text.VAlign.Center,
                    Basepoint = basepoint
                };

                // Metric drawings use half the marker size, in step with the smaller metric label
                // font set in Start.
                if (!Project.Project.Instance.Units.IsImperial)
                {
                    hitLocation.Font = new Font(FontFamily.GenericSansSerif, 0.75f);
                }

                lbls.Add(hitLocation);
            }
        }

        /// <summary>
        /// Displays the results of results for grid points
        /// </summary>
        void ShowRadioGrid()
        {
            // Nothing to draw until the first calculation has created the manager.
            if (rfManager == null)
                return;

            //just in case the direct pass needed to be redone
            if (rfManager.Radio2DeviceResults == null)
            {
                // Recomputes the device results if the manager has none, since the device loop
                // below reads them.
                rfManager.CalculateDirectLossesRadiosToDevicesDebug();
            }

            // In the repeater calculation step the repeater view replaces this one.
            if (currentStep == RepeaterCalculationStep)
            {
                ShowRepeaterGrid();
                return;
            }

            // Begins a new preview; grid points and labels are added to it before the single Draw
            // at the end.
            OGdesigner.PreviewStart();

            List<Entity> resultLbls = new List<Entity>();

            //Label which tells the user which radio is being displayed
            ProductInsert radio = rfManager.GetRadio(displayedRadio);
            if (radio != null)
            {
                // The marker sits 2 units above the radio so it doesn't cover the radio's own loss
                // label.
                AddLbl("Selected Radio", radio.Basepoint + new Vector3(0, 2, 0), Color.Purple, ref resultLbls);
            }

            //display radio results
            if (radio != null && rfManager.Radio2GridResults.ContainsKey(radio) && rfManager.Radio2GridResults[radio].Count > 0 )
            {
                // Item1 of each grid result is the loss. The colour is written onto the Point
                // itself, so it stays until the next redraw recolours it: with defaults, 85 is
                // green, 100 yellow, 120 red.
                foreach (var pair in rfManager.Radio2GridResults[radio])
                {
                    double lossAmount = pair.Value.Item1;

                    //set color
                    if (lossAmount <= StrongSignalCutoff)
                    {
                        pair.Key.Color = Color.Green;
                    }
                    else if (lossAmount <= WeakSignalCutoff)
                    {
                        pair.Key.Color = Color.Yellow;
                    }
                    else
                    {
                        pair.Key.Color = Color.Red;
                    }
                    //Add text
                    if (showValues)
                    {
                        // The label takes the point's colour so the value matches its marker.
                        AddLbl($"{Math.Round(lossAmount, resultDecimals)}", pair.Key.Location, pair.Key.Color, ref resultLbls);
                    }

                    //Preview location
                    if (showPoints)
                    {
                        OGdesigner.PreviewAdd(pair.Key);
                    }
                }
            }

            //Display device results if the radio is connected
            foreach (ProductInsert device in rfManager.Radio2DeviceResults.Keys)
            {
                //might not have anything if extremly far away (or another glitch)
                //or if this is the wrong radiio
                if (rfManager.Radio2DeviceResults[device].ContainsKey(radio))
                {
                    // Radio2DeviceResults is keyed by device first and radio second, so only
                    // devices with a result for the displayed radio get a label.
                    double lossAmount = rfManager.Radio2DeviceResults[device][radio];

                    //set color
                    Color color;
                    if (lossAmount <= StrongSignalCutoff)
                    {
                        color = Color.Green;
                    }
                    else if (lossAmount <= WeakSignalCutoff)
                    {
                        color = Color.Yellow;
                    }
                    else
                    {
                        color = Color.Red;
                    }

                    //add device text
                    AddLbl($"{Math.Round(lossAmount, resultDecimals)}", device.Basepoint, color, ref resultLbls);
                }
            }

            // All labels are added together after the points, then the selection is cleared and
            // the view redrawn.
            OGdesigner.PreviewAdd(resultLbls.ToArray());
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        }

        /// <summary>
        /// Displays the received/connected results for a repeater radio
        /// </summary>
        void ShowRepeaterGrid()
        {
            //If no calcs have been done
            if (rfManager == null || rfManager.Device2DeviceResults == null)
                return;

            // Needs Device2DeviceResults, which only exist after a repeater calculation.
            OGdesigner.PreviewStart();

            List<Entity> resultLbls = new List<Entity>();

            //Label which tells the user which radio is being displayed
            ProductInsert radio = rfManager.GetRadio(displayedRadio);
            if (radio != null)
            {
                AddLbl("Selected Radio", radio.Basepoint + new Vector3(0, 2, 0), Color.Purple, ref resultLbls);
            }

            //Show nothing else if no devices got results
            if (!rfManager.RepeaterPaths.ContainsKey(radio))
            {
                // Returns before adding labels or drawing when the displayed radio has no repeater
                // paths.
                return;
            }

            //show paths
            List<Point> used = new List<Point>();
            List<ProductInsert> path = null;
            // testedDevice stays null when devicesTested has no entry for the radio; then no path,
            // repeater labels or layered grid are drawn.
            devicesTested.TryGetValue(radio, out ProductInsert testedDevice);
            if (testedDevice != null && rfManager.RepeaterPaths[radio].ContainsKey(testedDevice))
            {
                path
                     = rfManager.RepeaterPaths[radio][testedDevice].ToList();
                // Index 0 is skipped; a three-entry path labels its second and third entries
                // Repeater 1 and Repeater 2.
                for (int r = 1; r < path.Count; r++)
                {
                    AddLbl($"Repeater {r}", path[r].Basepoint + new Vector3(0, 2, 0), Color.Purple, ref resultLbls);
                }
            }

            //Add device statuses
            foreach (ProductInsert device in rfManager.EndDevices)
            {
                if (device == testedDevice)
                {
                    // The tested device is marked Checked even if it also appears among the
                    // radio's failed devices.
                    AddLbl("Checked", device.Basepoint + new Vector3(0, 2, 0), Color.Teal, ref resultLbls);
                }
                else if (rfManager.FailedDevices[radio].Contains(device))
                {
                    AddLbl("Failed", device.Basepoint + new Vector3(0, 2, 0), Color.DarkRed, ref resultLbls);
                }
            }

            // Grid points are drawn in layers: the entry at index 2 first, then index 1, then the
            // radio's own results, each layer skipping points already in used. A point therefore
            // takes its colour from the deepest path entry with a result for it.
            if (path != null)
            {
                // Only a path of exactly three entries draws the index 2 layer; any path of two or
                // more draws index 1.
                if (path.Count == 3)
                {
                    foreach (KeyValuePair<Point, (double, double, Point)> pair in rfManager.Device2GridResults[rfManager.RepeaterPaths[radio][testedDevice][2]])
                    {
                        //set color
                        if (pair.Value.Item1 <= rfManager.StrongSignalCutoff)
                        {
                            pair.Key.Color = Color.Green;
                        }
                        else if (pair.Value.Item1 <= rfManager.WeakSignalCutoff)
                        {
                            pair.Key.Color = Color.Yellow;
                        }
                        else
                        {
                            pair.Key.Color = Color.Red;
                        }
                        //Add text
                        if (showValues)
                        {
                            AddLbl($"{Math.Round(pair.Value.Item1, resultDecimals)}", pair.Key.Location, pair.Key.Color, ref resultLbls);
                        }

                        //Preview location
                        if (showPoints)
                        {
                            OGdesigner.PreviewAdd(pair.Key);
                        }
                        used.Add(pair.Key);
                    }
                }
                // In this layer points above the weak cutoff are not recoloured and keep their
                // previous colour.
                if (path.Count >= 2)
                {
                    foreach (KeyValuePair<Point, (double, double, Point)> pair in rfManager.Device2GridResults[rfManager.RepeaterPaths[radio][testedDevice][1]])
                    {
                        if (!used.Contains(pair.Key))
                        {
                            //set color
                            if (pair.Value.Item1 <= rfManager.StrongSignalCutoff)
                            {
                                pair.Key.Color = Color.Green;
                            }
                            else if (pair.Value.Item1 <= rfManager.WeakSignalCutoff)
                            {
                                pair.Key.Color = Color.Yellow;
                            }
                            //Add text
                            if (showValues)
                            {
                                AddLbl($"{Math.Round(pair.Value.Item1, resultDecimals)}", pair.Key.Location, pair.Key.Color, ref resultLbls);
                            }

                            //Preview location
                            if (showPoints)
                            {
                                OGdesigner.PreviewAdd(pair.Key);
                            }
                            used.Add(pair.Key);
                        }
                    }
                }
            }

            // Direct coverage from the radio uses blue and aquamarine so it can be told apart from
            // green and yellow coverage through repeaters; points above the weak cutoff keep their
            // previous colour.
            foreach (KeyValuePair<Point, (double, double, Point)> pair in rfManager.Radio2GridResults[radio])
            {
                if (!used.Contains(pair.Key))
                {
                    //set color
                    if (pair.Value.Item1 <= rfManager.StrongSignalCutoff)
                    {
                        pair.Key.Color = Color.Blue;
                    }
                    else if (pair.Value.Item1 <= rfManager.WeakSignalCutoff)
                    {
                        pair.Key.Color = Color.Aquamarine;
                    }
                    //Add text
                    if (showValues)
                    {
                        AddLbl($"{Math.Round(pair.Value.Item1, resultDecimals)}", pair.Key.Location, pair.Key.Color, ref resultLbls);
                    }

                    //Preview location
                    if (showPoints)
                    {
                        OGdesigner.PreviewAdd(pair.Key);
                    }
                    used.Add(pair.Key);
                }
            }

            //Display repeater results
            foreach (KeyValuePair<ProductInsert, ConcurrentDictionary<ProductInsert, double>> pair in rfManager.RepeatedRadio2DeviceResults)
            {
                // Devices whose repeater path to this radio contains the last entry of the tested
                // path use green, yellow or red. Others use blue or aquamarine, and stay orange
                // above the weak cutoff: with defaults, a loss of 110 on an unrelated device stays
                // orange.
                Color radioColor = Color.Orange;
                if(path != null && rfManager.RepeaterPaths[radio].ContainsKey(pair.Key) && rfManager.RepeaterPaths[radio][pair.Key].Contains(path.Last()))
                {
                    if (pair.Value[radio] <= StrongSignalCutoff)
                    {
                        radioColor = Color.Green;
                    }
                    else if (pair.Value[radio] <= WeakSignalCutoff)
                    {
                        radioColor = Color.Yellow;
                    }
                    else
                    {
                        radioColor = Color.Red;
                    }
                }
                else
                {
                    if (pair.Value[radio] <= StrongSignalCutoff)
                    {
                        radioColor = Color.Blue;
                    }
                    else if (pair.Value[radio] <= WeakSignalCutoff)
                    {
                        radioColor = Color.Aquamarine;
                    }
                }
                // Every device in the repeated results is labelled, so each must have a value for
                // the displayed radio.
                AddLbl($"{Math.Round(pair.Value[radio], resultDecimals)}", pair.Key.Basepoint, radioColor, ref resultLbls);
            }

            OGdesigner.PreviewAdd(resultLbls.ToArray());
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        }

        /// <summary>
        /// Displays the obstruction losses between grid points
        /// </summary>
        void ShowObstructionLosses()
        {
            // Draws one dashed line per stored grid-point pair with its obstruction loss.
            OGdesigner.PreviewStart();

            List<Entity> resultLbls = new List<Entity>();

            foreach (Point points in rfManager.DiffractionGridObstructionLosses.Keys)
            {
                foreach (Point adj in rfManager.DiffractionGridObstructionLosses[points].Keys)
                {
                    Polyline obLines = new Polyline(-1, points.Location, adj.Location)
                    {
                        Color = Color.Blue,
                        Style = new LineStyle(1, LineStyle.openGLStyles.PHANTOM)
                    };

                    OGdesigner.PreviewAdd(obLines);

                    // The label sits 75% of the way from the key point to its neighbour: from 0 to
                    // 10 it lands at 7.5, so if both directions are stored their labels fall at
                    // 7.5 and 2.5 instead of overlapping.
                    Vector3 lblPos = points.Location + (adj.Location - points.Location) * 0.75;

                    AddLbl($"{Math.Round(rfManager.DiffractionGridObstructionLosses[points][adj],resultDecimals)}", lblPos, previewColor, ref resultLbls);
                }
            }

            OGdesigner.PreviewAdd(resultLbls.ToArray());
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        }

        /// <summary>
        /// View the results for the selected singular device
        /// </summary>
        void ShowSelectedResult()
        {
            // Nothing to show until the manager exists.
            if (rfManager == null)
                return;

            List<Entity> resultLbls = new List<Entity>();

            //Label which tells the user which radio is being displayed
            ProductInsert radio = rfManager.GetRadio(displayedRadio);
            if (radio != null)
            { 
                AddLbl("Selected Radio", radio.Basepoint + new Vector3(0, 2, 0), Color.Purple, ref resultLbls);
            }

            //display selected device results
            if (currentStep == SingleResultStep || currentStep == CalculationStep)
            {
                // The detailed breakdown needs exactly one selected entity and a radio; otherwise
                // the grid view is drawn.
                if (selectedEntities.Count() == 1 && radio != null)
                {
                    OGdesigner.PreviewStart();

                    // Only product inserts have a stored device result to break down; other
                    // selections draw nothing new.
                    if (selectedEntities.FirstOrDefault() is ProductInsert device)
                    {
                        //make sure there is a result to display
                        if (rfManager.Radio2DeviceResults.ContainsKey(device) && rfManager.Radio2DeviceResults[device].ContainsKey(radio))
                        {
                            Vector3 devicePoint = device.Basepoint;
                            Vector3 radioPoint = radio.Basepoint;
                            // Vector from radio to device, used with its magnitude to place labels
                            // a fixed distance along the same line.
                            Vector3 orthVec = devicePoint - radioPoint;
                            double magnitude = orthVec.Magnitude;

                            // Direct loss is computed fresh from the two points and shown next to
                            // the stored result, which can include diffraction.
                            double directLoss = rfManager.CalculateDirectLossBetweenTwoPoints(radio.Basepoint, device.Basepoint);

                            var lossArr = rfManager.GetEachLossAlongPath(radioPoint, devicePoint);

                            AddLbl($"Dir: {Math.Round(directLoss, resultDecimals)}\nDiff: {Math.Round(rfManager.Radio2DeviceResults[device][radio], resultDecimals)}",
                                devicePoint + labelOffset,
                                previewColor, ref resultLbls);

                            foreach ((RFManager.LossType type, Vector3 loc, double loss) in lossArr)
                            {
                                Vector3 newLoc;
                                switch (type)
                                {
                                    case RFManager.LossType.FreeSpace:
                                        // Free-space loss is placed 5 feet, in project units, back
                                        // from the radio along the line away from the device.
                                        newLoc = radioPoint + orthVec * Project.Project.Instance.Units.ConvertFeetTo(-5, true) / magnitude;
                                        AddLbl($"FSL: {Math.Round(loss, resultDecimals)}", newLoc, previewColor, ref resultLbls);

                                        break;
                                    case RFManager.LossType.Spreading:
                                        // Spreading loss is placed 5 feet beyond the device along
                                        // the same direction.
                                        newLoc = devicePoint + orthVec * Project.Project.Instance.Units.ConvertFeetTo(5, true) / magnitude;
                                        AddLbl($"SL: {Math.Round(loss, resultDecimals)}", newLoc, previewColor, ref resultLbls);

                                        break;
                                    default:
                                        //only show if a diffraction was calculated
                                        if (loss > 1e-3)
                                        {
                                            AddHitLbl(loss, loc, ref resultLbls, true);
                                        }

                                        break;
                                }
                            }

                            // Plain line from radio to device for the direct path.
                            OGdesigner.PreviewAdd(new Polyline(-1, radioPoint, devicePoint));

                            // Caps the walk at 25 grid points, so a back-reference chain that
                            // loops cannot run forever.
                            int timeout = 0;
                            List<(Point point, double preLoss)> diffractionPoints = new List<(Point point, double preLoss)>();
                            // Starts at the grid point the device's result came through and
                            // follows each point's stored predecessor, Item3 of its grid result,
                            // back toward the radio.
                            Entity previous = rfManager.FindDiffractionPointForRadioToDevice(radio, device);

                            while (previous != null)
                            {
                                Point gridPoint = previous as Point;
                                // Anything that isn't a grid Point ends the walk.
                                if (gridPoint == null || timeout >= 25)
                                {
                                    break;
                                }

                                (double preLoss, double _, Point pathPrevious) = rfManager.Radio2GridResults[radio][gridPoint];

                                diffractionPoints.Add((gridPoint, preLoss));
                                previous = pathPrevious;

                                timeout++;
                            }

                            // Draws from the device through each collected point in order, then
                            // closes the chain to the radio, labelling each point with the loss
                            // stored at it.
                            if (ShowPath && diffractionPoints.Count > 0)
                            {
                                Vector3 last = devicePoint;
                                foreach (var point in diffractionPoints)
                                {
                                    OGdesigner.PreviewAdd(point.point);
                                    Polyline pathLine = new Polyline(-1, last, point.point.Location)
                                    {
                                        Color = Color.Blue,
                                        Style = new LineStyle(1, LineStyle.openGLStyles.PHANTOM)
                                    };

                                    OGdesigner.PreviewAdd(pathLine);

                                    AddLbl($"{Math.Round(point.preLoss, resultDecimals)}", point.point.Location + labelOffset, previewColor, ref resultLbls);
                                    last = point.point.Location;
                                }
                                OGdesigner.PreviewAdd(new Polyline(-1, last, radioPoint));
                            }
                        }

                        //Add all the labels to the preview
                        OGdesigner.PreviewAdd(resultLbls.ToArray());

                        OGdesigner.SelectedClear();
                        OGdesigner.Draw();
                    }
                }
                else
                {
                    // With zero or several selections, or no radio, the full grid view is drawn
                    // instead.
                    ShowRadioGrid();
                }
            }
            else
            {
                if (selectedEntities.Count() == 1 && radio != null)
                {
                    OGdesigner.PreviewStart();

                    if (selectedEntities.FirstOrDefault() is ProductInsert receiver)
                    {
                        // Labels and lines for each hop are added to the started preview here.
                        ShowRepeaterConnection(receiver, resultLbls);

                        //Add all the labels to the preview
                        OGdesigner.PreviewAdd(resultLbls.ToArray());

                        OGdesigner.SelectedClear();
                        OGdesigner.Draw();
                    }
                }
                else
                {
                    // Without a single selected device the repeater grid view is shown.
                    ShowRepeaterGrid();
                }
            }
        }

        /// <summary>
        /// Shows the path for nodes every node on a repeater connection
        /// </summary>
        void ShowRepeaterConnection(ProductInsert receiver, List<Entity> resultLbls)
        {
            // Draws every hop from the displayed radio to the receiver with the same loss
            // breakdown as ShowSelectedResult.
            ProductInsert radio = rfManager.GetRadio(displayedRadio);

            List<ProductInsert> path;
            if (rfManager.RepeaterPaths.ContainsKey(radio) && rfManager.RepeaterPaths[radio].ContainsKey(receiver))
            {
                path = rfManager.RepeaterPaths[radio][receiver].ToList();
            }
            else
            {
                // Without a stored path the receiver is treated as reached from the radio
                // directly.
                path = new List<ProductInsert>() { radio };
            }

            // The receiver is appended as the last stop, so each consecutive pair is one hop:
            // radio R, repeater A and receiver D give hops R to A and A to D.
            path.Add(receiver);
            for (int i = 1; i < path.Count; i++)
            {
                Vector3 newPoint = path[i].Basepoint;
                Vector3 previousPoint = path[i - 1].Basepoint;

                Vector3 orthVec = newPoint - previousPoint;
                double magnitude = orthVec.Magnitude;

                // Each hop's direct loss includes the repeater signal offset so it compares with
                // the stored repeater results.
                double directLoss = rfManager.CalculateDirectLossBetweenTwoPoints(previousPoint, newPoint) + rfManager.RepeaterSignalOffset;

                var lossArr = rfManager.GetEachLossAlongPath(previousPoint, newPoint);

                // The first hop starts at the radio and reads Radio2DeviceResults[device][radio];
                // later hops read Device2DeviceResults from the previous stop to the next.
                if (i == 1)
                {
                    AddLbl($"Dir: {Math.Round(directLoss, resultDecimals)}\nDiff: {Math.Round(rfManager.Radio2DeviceResults[path[i]][path[i - 1]], resultDecimals)}",
                                newPoint + labelOffset,
                                previewColor, ref resultLbls);
                }
                else
                {
                    AddLbl($"Dir: {Math.Round(directLoss, resultDecimals)}\nDiff: {Math.Round(rfManager.Device2DeviceResults[path[i - 1]][path[i]], resultDecimals)}",
                                newPoint + labelOffset,
                                previewColor, ref resultLbls);
                }

                foreach ((RFManager.LossType type, Vector3 loc, double loss) in lossArr)
                {
                    Vector3 newLoc;
                    switch (type)
                    {
                        case RFManager.LossType.FreeSpace:
                            // Labels are placed 5 feet before the hop's start and 5 feet past its
                            // end, as in ShowSelectedResult.
                            newLoc = previousPoint + orthVec * Project.Project.Instance.Units.ConvertFeetTo(-5, true) / magnitude;
                            AddLbl($"FSL: {Math.Round(loss, resultDecimals)}", newLoc, previewColor, ref resultLbls);

                            break;
                        case RFManager.LossType.Spreading:
                            newLoc = newPoint + orthVec * Project.Project.Instance.Units.ConvertFeetTo(5, true) / magnitude;
                            AddLbl($"SL: {Math.Round(loss, resultDecimals)}", newLoc, previewColor, ref resultLbls);

                            break;
                        default:
                            //only show if a diffraction was calculated
                            if (loss > 1e-3)
                            {
                                AddHitLbl(loss, loc, ref resultLbls, true);
                            }

                            break;
                    }
                }
                // A line per hop joins the labelled stops.
                OGdesigner.PreviewAdd(new Polyline(-1, previousPoint, newPoint));
            }
        }
        #endregion

        #region Command Functions

        public override void Start()
        {
            // Only a value still at the imperial or metric default is replaced, so the default
            // follows the units: 5 feet imperial, 1.5 metric. A user value such as 3 is kept; a
            // user 5 in a metric project becomes 1.5.
            if (GridResolution == 5 || Math.Abs(GridResolution - 1.5) < float.Epsilon)
            {
                GridResolution = Project.Project.Instance.Units.IsImperial ? 5 : 1.5;
            }
            // Label size and lift are scaled to the unit system, roughly 2.5 times smaller in
            // metric.
            if (Project.Project.Instance.Units.IsImperial)
            {
                labelFont = new Font(FontFamily.GenericSansSerif, 0.75f);
                labelOffset = new Vector3(0, 2, 0);
            }
            else
            {
                labelFont = new Font(FontFamily.GenericSansSerif, 0.3f);
                labelOffset = new Vector3(0, 0.66, 0);
            }

            // Drops any previous manager so the first left-click recalculates from scratch, and
            // resets changed so diffraction passes may run again.
            rfManager = null;
            calcTimes.Clear();
            changed = true;
            stepID = 0;
            selectedEntities.Clear();
            currentStep = CalculationStep;
            currentStep.Begin();
        }

        /// <summary>
        /// Ends the preview and redraws before reporting, so no result labels remain on screen.
        /// </summary>
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Canceled, $"{StatusBarName} - Command Canceled");
            designer.UI.CancelNotifications();
        }

        /// <summary>
        /// Clears the preview like Cancel but reports completion; reached from the last selection
        /// step's right-click.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Completed, $"{StatusBarName} - Command Completed");
            designer.UI.CancelNotifications();
            return true;
        }
        #endregion
    }
}
