/*
 * Bridges the WPF UI and a native framework library. Start loads the prefix plus SCF.dll, binds
 * its initialize, take-action and uninitialize exports, and calls initialize with Report as the
 * callback, so the native side can push XML into the WindowManager. TakeAction sends action
 * strings back to the native side, and Stop shuts the library down and unloads it. With the
 * offline flag, Start instead reads the XML files named on the command line and feeds each one to
 * Report on a background thread. TakeAction does nothing until Start has bound the export.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using RedBudWPF.Utility;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Xml;

namespace RedBudWPF.RedBudUI
{
    public class RedBudUIEntry
    {
        public delegate void CallBack([MarshalAs(UnmanagedType.LPWStr)] string callbackxml);

        private String m_sPrefix = "";
        public WindowManager m_WindowManager;

        delegate UInt32 RBFWInitialize(CallBack fn, 
                                       [MarshalAs(UnmanagedType.LPWStr)]String cfg,
                                       [MarshalAs(UnmanagedType.LPWStr)]String prefix);

        delegate void RBFWTakeAction([MarshalAs(UnmanagedType.LPWStr)]String sInfo);
        
        delegate UInt32 RBFWUninitialize();


        private IntPtr m_hFWModule = IntPtr.Zero;

        RBFWInitialize fwInit = null;
        /// <summary>
        /// Static so that the static TakeAction can reach it; it is shared by all instances, and
        /// every Start or Stop overwrites it for all of them.
        /// </summary>
        static RBFWTakeAction fwTakeAction = null;
        RBFWUninitialize fwUninit = null;


        /// <summary>
        /// Kept in a field so the delegate passed to native code stays reachable and is not garbage
        /// collected while the native side may still call it.
        /// </summary>
        private CallBack m_notificationCallBack;

        
        /*
         *  Default c-tor.
         * 
         */
        public RedBudUIEntry()
        {
           m_sPrefix = GetExePrefix();

           try
           {
              // If the window manager cannot be built, the exception is swallowed and
              // m_WindowManager stays null; Report's own catch then absorbs each callback.
              m_WindowManager = new WindowManager(this);
           }
           catch (System.Exception e)
           {
               e.Message.ToString();
           }
        
            m_notificationCallBack = new CallBack(Report);
        }

        public void Start(String sCommandLine, String sAppPrefix,Boolean bShowOfflineUI = false )
        {
            if(bShowOfflineUI == true)
            {
                ShowOfflineUI(sCommandLine);
                return;
            }

            try
            {
                // With the prefix "ABC", this loads "ABCSCF.dll".
                String sDllName = m_sPrefix + "SCF.dll";
                m_hFWModule = NativeDllUtil.LoadDll(sDllName);

                
                fwInit = NativeDllUtil.GetFunctionPointer<RBFWInitialize>(m_hFWModule, "RedBudFWInitialize");
                fwTakeAction = NativeDllUtil.GetFunctionPointer<RBFWTakeAction>(m_hFWModule, "RedBudFWTakeAction");                
                fwUninit = NativeDllUtil.GetFunctionPointer<RBFWUninitialize>(m_hFWModule, "RedBudFWUninitialize");                

                if (fwInit != null)
                {
                    fwInit(m_notificationCallBack, sCommandLine, m_sPrefix);
                }
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return;
            }
        }

        public void Stop()
        {
            // Runs only after a Start that bound the uninitialize export; afterwards all export
            // fields are cleared, so TakeAction does nothing until Start runs again.
            if (fwUninit != null)
            {
                try
                {
                    fwUninit();

                    // Reclaim the resources for the delegates imported from the native code.
                    NativeDllUtil.UnloadDll(m_hFWModule);
                    m_hFWModule = IntPtr.Zero;
                    fwInit = null;
                    fwTakeAction = null;
                    fwUninit = null;
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
        }

        private void ShowOfflineUI(String sCommandLine)
        {
            try
            {
                String sFileSeparator = "/f";
                String sTimeOutSeparator = "/t";
                sCommandLine = sCommandLine.Trim();

                // A separator counts only when it is found after index 0. For "x /f a.xml|b.xml /t
                // 500", /f is at 2 and /t is at 17, so the timeout text is " 500", giving 500, and
                // the file list is cut at 17 to " a.xml|b.xml ".
                Int32 iFileSepPos = sCommandLine.IndexOf(sFileSeparator);
                Int32 iTimeOut = 0;
                Int32 iTimeOutPos = sCommandLine.IndexOf(sTimeOutSeparator);

                Int32 iLength = sCommandLine.Length;

                if (iTimeOutPos > 0)
                {
                    String outputTimeString = "";

                    if (iTimeOutPos > iFileSepPos)
                    {
                        outputTimeString =
                            sCommandLine.Substring(iTimeOutPos + sTimeOutSeparator.Length, iLength - (iTimeOutPos + sTimeOutSeparator.Length));
                        iLength = iTimeOutPos;
                    }
                    else
                    {
                        // When /t comes before /f, the timeout text runs up to /f and the file
                        // list runs on to the end of the line.
                        outputTimeString =
                           sCommandLine.Substring(iTimeOutPos + sTimeOutSeparator.Length, iFileSepPos - (iTimeOutPos + sTimeOutSeparator.Length));
                    }

                    //Remove additional spaces from the ends.
                    outputTimeString = outputTimeString.Trim();

                    //Remove the '|' from the start and end of the file names string, if present
                    outputTimeString = outputTimeString.TrimStart(new Char[] { '|' });
                    // TryParse below leaves iTimeOut at 0 for text that is not a number, so the
                    // files then load without a pause.
                    outputTimeString = outputTimeString.TrimEnd(new Char[] { '|' });


                    //convert the time value from String to Int (no pause when it is not a number)
                    Int32.TryParse(outputTimeString, out iTimeOut);

                }

                if (iFileSepPos > 0)
                {
                    int iStrStartPos = iFileSepPos + sFileSeparator.Length;
                    String sFileNames = sCommandLine.Substring(iStrStartPos, iLength - iStrStartPos);

                    String[] sFileList = sFileNames.Split('|');

                    Thread thRead = new Thread(new ThreadStart(() =>
                    {
                        foreach (String sFileName in sFileList)
                        {
                            String fileName = sFileName.Trim();

                            //Remove the double quotes from tart and end of the file, if present
                            fileName = fileName.TrimStart(new Char[] { '"' });
                            fileName = fileName.TrimEnd(new Char[] { '"' });

                            if (fileName.Length > 0)
                            {
                                XmlDocument doc = new XmlDocument();
                                // A null resolver stops the loader from fetching any external DTDs
                                // or entities the files refer to.
                                doc.XmlResolver = null;
                                try
                                {
                                    doc.Load(fileName);
                                }
                                catch (Exception e)
                                {
                                    // A missing or malformed file is skipped; the remaining files still go through.
                                    e.Message.ToString();
                                    continue;
                                }

                                String sFileData = doc.InnerXml;

                                if (sFileData.Length > 0)
                                {
                                    Report(sFileData);
                                }
                                // Waits the parsed timeout in milliseconds after each file that
                                // loaded, including the last one.
                                Thread.Sleep(iTimeOut);
                            }
                        }
                        

                    }));

                    
                    // Report runs on this thread, so any WPF objects created while it handles the
                    // XML are on an STA thread, as WPF requires; IsBackground lets the process
                    // exit without waiting for the file loop.
                    thRead.SetApartmentState(ApartmentState.STA);
                    
                    thRead.IsBackground = true;
                    
                    thRead.Start();         

                }
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }
        }

        public static String GetExePrefix()
        {
            String sPrefix = "";
            String sExePath = Environment.ProcessPath;
            String sFilename = Path.GetFileName(sExePath);
            
            String sFilenameUpper = sFilename.ToUpper();

            //NOTE: Constant: "sce.exe" should match the one used in CS module
            Int32 ipos = sFilenameUpper.IndexOf("SCE.EXE");
            
            // For "ABCSCE.EXE", the upper-cased name has "SCE.EXE" at index 3, giving the prefix
            // "ABC"; a name that starts with it or does not contain it gives "".
            if (ipos > 0)
            {
                sPrefix = sFilenameUpper.Substring(0, ipos);
            }
    
            return sPrefix;
        }

        public void Report(String callbackxml)
        {
            try
            {
                m_WindowManager.ProcessRequest(callbackxml);
            }
            catch (System.Exception e)
            {
                e.Message.ToString();
            }
        }

        /// <summary>
        /// Always returns true, whether the export is bound, the call succeeds or the call throws.
        /// </summary>
        public static Boolean TakeAction(String sActionInfo)
        {
            try
            {
                if (fwTakeAction != null)
                {
                    fwTakeAction(sActionInfo);
                }
            }
            catch (System.Exception e)
            {
                e.Message.ToString();
            }

            return true;
        }
    }
}
