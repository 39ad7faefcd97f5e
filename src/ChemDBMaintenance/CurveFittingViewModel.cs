/*
 * Fits a fourth-degree polynomial in temperature to property values entered in a grid, then
 * reports the equation, the fitted values and a chart. The constructor takes the xDat, yDat and
 * CalcDat arrays of the UTILITIES application, clears them, and sets their types and units; the
 * grid edits those arrays directly. Any grid change enables RunCommand. Its handler sorts the
 * filled pairs, calls the native CurveFit, writes the equation label and the calculated column,
 * and raises UpdatePlot through ShowChart. A successful run enables OKCommand, and GetResult hands
 * the coefficients and temperature range to the caller.
 */
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using Unity;
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    public class CurveFittingViewModel : Base.NotifiableBase
    {
        private readonly IATVApp mApp;

        private readonly IATVArray mCalc;

        /// <summary>
        /// Polynomial coefficients in rising powers, filled by CurveFit; index i multiplies T^i.
        /// </summary>
        private readonly float[] mCoef = new float[5];

        private readonly IATVArray mProp;

        private readonly IATVService mSer;

        private readonly float[] mTempLimit = new float[2];

        private readonly IATVArray mTemp;

        private readonly string mUomProp;

        private readonly string mUomTemp;

        private bool _canRun;

        private bool _isOK;

        private RelayCommand _OKCommand;

        private RelayCommand _RunCommand;

        private string lblEquation;

        private bool mAppStatus;

        private string[,] mChartDat;

        public delegate void UpdatePlotHandler(string[,] mChartDat, int nMax);

        public event UpdatePlotHandler UpdatePlot;

        /// <summary>
        /// Each array goes to the native routine as a ref to its first element, so the callee
        /// receives the address of the buffer; mCoef provides the five slots that are read back
        /// afterwards.
        /// </summary>
        [DllImport(@".\LoadApp.dll", EntryPoint = "CurveFit")]
        public static extern void CurveFit(ref float xDat, ref float yDat, int nDat, ref float Cofe);

        public CurveFittingViewModel(IATVService pSer, string sPQType, string sUomTemp, string sUomProp)
        {
            GStatus = 0;
            lblEquation = "";
            mSer = pSer;
            mApp = mSer.GetAppByName("UTILITIES");
            mAppStatus = mApp.IsDirty;
            mUomTemp = sUomTemp;
            mUomProp = sUomProp;
            mProp = mApp.Arrays["yDat"];
            mTemp = mApp.Arrays["xDat"];
            mCalc = mApp.Arrays["CalcDat"];
            mProp.Clear();
            mTemp.Clear();
            mCalc.Clear();
            mCalc.Enabled = false;
            mProp.VType = sPQType;
            mProp.Uom = mUomProp;
            mTemp.Uom = mUomTemp;
            mCalc.VType = sPQType;
            mCalc.Uom = mUomProp;
            InitializeGrid();
        }

        public int GStatus { get; private set; }

        public string LBLEquation
        {
            get
            {
                return lblEquation;
            }
            set
            {
                lblEquation = value;
                Notify("LBLEquation");
            }
        }

        public EDRGridViewModel GrdProp { get; private set; }

        public ICommand RunCommand
        {
            get
            {
                if (_RunCommand == null)
                {
                    _RunCommand = new RelayCommand(RunExcecute, CanRunExcecute);
                }

                return _RunCommand;
            }
        }

        public ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                {
                    _OKCommand = new RelayCommand(OKExcecute, CanOKExcecute);
                }

                return _OKCommand;
            }
        }

        private void InitializeGrid()
        {
            var bag = new EDRPropertyBag();
            bag.WriteProperty("AutoNumbering", true);
            bag.WriteProperty("DataOrientation", DataOrientation.Horizontal);
            bag.WriteProperty("Variable", "xDat,yDat,CalcDat");
            GrdProp = new EDRGridViewModel(mApp, bag);
            GrdProp.DataChanged += GrdProp_DataChanged;
        }

        /// <summary>
        /// An edit to any grid variable enables Run, and nothing here disables it again.
        /// </summary>
        private void GrdProp_DataChanged(string varName)
        {
            _canRun = true;
        }

        /// <summary>
        /// Writes a coefficient's sign as the operator, so -2.5 becomes " - 2.5" and 3 becomes " +
        /// 3"; zero would take the minus branch, but callers skip zero coefficients.
        /// </summary>
        private string SignValue(float dat)
        {
            if (dat > 0.0)
            {
                return " + " + dat;
            }
            else
            {
                return " - " + Math.Abs(dat);
            }
        }

        /// <summary>
        /// Evaluates c0 + c1 T + c2 T^2 + c3 T^3 + c4 T^4 in nested form; with coefficients 1, 2,
        /// 0, 0, 0 and T = 3 it gives 1 + 2*3 = 7.
        /// </summary>
        private float CalValue(float T)
        {
            return mCoef[0] + ((mCoef[1] + ((mCoef[2] + ((mCoef[3] + (mCoef[4] * T)) * T)) * T)) * T);
        }

        private void RunExcecute(object obj)
        {
            long nSize = 0;
            int i, j;

            int nMaxP = mTemp.GetNonEmptySize();

            var dTemp = new float[nMaxP];
            var dProp = new float[nMaxP];

            // Grid rows are 1-based, hence i + 1. Only rows with both temperature and property
            // filled are used; they are converted to the fixed units and appended, so blank rows
            // leave no gaps.
            for (i = 0; i < nMaxP; i++)
            {
                if (mProp.get_szValues((short)(i + 1)) != "" && mTemp.get_szValues((short)(i + 1)) != "")
                {
                    nSize++;
                    dTemp[nSize - 1] = Convert.ToSingle(mTemp.get_Values((short)(i + 1), mUomTemp));
                    dProp[nSize - 1] = Convert.ToSingle(mProp.get_Values((short)(i + 1), mUomProp));
                    if (nSize != 1)
                    {
                        // Insertion step: the new pair moves down while its temperature is not
                        // above its neighbour's, and its property value moves with it, so dTemp
                        // stays ascending. Appending 300 after 350 and 400 gives 350, 300, 400 and
                        // then 300, 350, 400.
                        for (j = (int)nSize - 1; j > 0; --j)
                        {
                            if (dTemp[j] > dTemp[j - 1])
                            {
                                break;
                            }

                            float t = dTemp[j - 1];
                            dTemp[j - 1] = dTemp[j];
                            dTemp[j] = t;
                            t = dProp[j - 1];
                            dProp[j - 1] = dProp[j];
                            dProp[j] = t;
                        }
                    }
                }
            }

            GStatus = 0;
            // At least three pairs are needed. With fewer, GStatus stays 0 and the label, results
            // and chart keep their previous contents.
            if (nSize > 2)
            {
                CurveFit(ref dTemp[0], ref dProp[0], (int)nSize, ref mCoef[0]);
                string sFomula;
                // Zero terms are left out of the equation; coefficients 0, 2, 0, 3, 0 give "Y =  +
                // 2*T + 3*T^3".
                if (mCoef[0] != 0.0F)
                {
                    sFomula = mCoef[0].ToString();
                }
                else
                {
                    sFomula = "";
                }

                for (i = 1; i < 5; i++)
                {
                    if (mCoef[i] != 0)
                    {
                        if (i == 1)
                        {
                            sFomula += SignValue(mCoef[i]) + "*T";
                        }
                        else
                        {
                            sFomula = sFomula + SignValue(mCoef[i]) + "*T^" + i;
                        }
                    }
                }

                LBLEquation = "Y = " + sFomula;
                GStatus = 1;

                // Because of the sorting, index 0 and index nSize - 1 hold the smallest and
                // largest temperatures.
                mTempLimit[0] = dTemp[0];
                mTempLimit[1] = dTemp[nSize - 1];
                mCalc.Uom = mUomProp;
                for (i = 0; i < nMaxP; i++)
                {
                    if (mTemp.get_szValues((short)(i + 1)) != "" && mProp.get_szValues((short)(i + 1)) != "")
                    {
                        // Calculated values are written only for rows that were used in the fit,
                        // at the same 1-based index.
                        mCalc.set_Values((short)(i + 1), "", CalValue(Convert.ToSingle(mTemp.get_Values((short)(i + 1), mUomTemp))));
                    }
                }

                // The calculated column is converted to the unit mProp currently uses, so both
                // columns read alike.
                mCalc.ConvertUom(mProp.Uom);
                mCalc.Uom = mProp.Uom;
                GrdProp.SetData();
                ShowChart();

                _isOK = true;
            }
        }

        private bool CanRunExcecute(object obj)
        {
            return _canRun;
        }

        private void OKExcecute(object obj)
        {
        }

        private bool CanOKExcecute(object obj)
        {
            return _isOK;
        }

        private void ShowChart()
        {
            int i;
            float TempStep, SampleTemp;
            int j, nMax;
            var xB = mApp.Scalars["xBuf"];
            var yB = mApp.Scalars["yBuf"];
            yB.VType = mProp.VType;
            yB.Uom = mUomProp;
            xB.Uom = mUomTemp;
            string tempUom = mTemp.Uom;
            string propUom = mProp.Uom;
            nMax = mTemp.GetNonEmptySize();
            // The curve is sampled at least 25 times, or once per filled row when there are more
            // rows than that.
            if (nMax < 25)
            {
                nMax = 25;
            }

            mChartDat = new string[nMax, 4];
            // Samples are evenly spaced across the fitted range with both ends included; limits
            // 300 and 400 with 25 samples give a step of 100/24, about 4.17.
            TempStep = (Math.Abs(mTempLimit[0] - mTempLimit[1])) / (nMax - 1);

            for (i = 0; i < nMax; i++)
            {
                SampleTemp = mTempLimit[0] + (i * TempStep);
                xB.set_Value("", SampleTemp);
                mChartDat[i, 0] = xB.get_Value(tempUom) + "";
                yB.set_Value("", CalValue(SampleTemp));
                mChartDat[i, 1] = yB.get_Value(propUom) + "";
            }

            j = -1;
            // Measured points are copied as their grid strings and packed from row 0; there are
            // never more of them than nMax.
            for (i = 0; i < mTemp.GetNonEmptySize(); i++)
            {
                if (mTemp.get_szValues((short)(i + 1)) != "" && mProp.get_szValues((short)(i + 1)) != "")
                {
                    j++;
                    mChartDat[j, 2] = mTemp.get_szValues((short)(i + 1));
                    mChartDat[j, 3] = mProp.get_szValues((short)(i + 1));
                }
            }

            UpdatePlot(mChartDat, nMax);
        }

        /// <summary>
        /// Copies the five coefficients and the two temperature limits into arrays from the caller,
        /// which must hold at least five and two elements; before any successful fit all of these
        /// values are zero.
        /// </summary>
        public void GetResult(ref float[] Temp, ref float[] Coef)
        {
            for (int i = 0; i < 5; i++)
            {
                Coef[i] = mCoef[i];
            }

            Temp[0] = mTempLimit[0];
            Temp[1] = mTempLimit[1];
        }
    }
}
