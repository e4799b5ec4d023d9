/*
 * Turns a command-line argument array into an action plus file, product and process settings, and
 * records whether parsing succeeded and why not. The constructor resets every field to a default
 * and then runs ParseCmdLine, but only when arguments exist. ParseCmdLine walks the array, pairing
 * each switch with a following non-switch value; ParseSwitch classifies each token and SaveSwitch
 * stores it. A bare token stops parsing, while an unknown switch or action only marks the result
 * false and overwrites ErrorMessage, so the last such message remains.
 */
using System;
using System.Collections.Generic;

namespace Intel.SoftwareManager
{
    public class CmdLine
    {
        #region Fields

        public enum EAction { None, Intray, CopyFile, CloseAll, Hidden, Check, Restart }

        public const string CZeroGuid = "{00000000-0000-0000-0000-000000000000}";

        private EAction _action;
        private string _fileFrom;
        private string _fileTo;
        private string _productGuid;
        private bool _fnc;
        private int _pid;
        /// <summary>
        /// Stays true when there are no arguments; otherwise it holds the result of ParseCmdLine.
        /// </summary>
        private bool _noCmdLineErrors;
        private string _errorMessage;

        private List<SActionDataCheck> _listActionDataCheck;

        public struct SActionDataCheck
        {
            public string ProductGuid;
            public string ResultFile;
        };

        #endregion Fields

        #region Constructor

        public CmdLine(string[] args)
        {
            _action = EAction.None;
            _fileFrom = "";
            _fileTo = "";
            _productGuid = "";
            _fnc = false;
            _pid = 0;
            _listActionDataCheck = new List<SActionDataCheck>();

            _noCmdLineErrors = true;
            _errorMessage = "";

            // With an empty array nothing is parsed, so Action stays None and IsCmdLineCorrect
            // stays true.
            if (args.Length > 0)
            {
                _noCmdLineErrors = ParseCmdLine(args);
            }
        }

        #endregion

        #region Properties

        public EAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string FileFrom
        {
            get { return _fileFrom; }
            set { _fileFrom = value; }
        }

        public string FileTo
        {
            get { return _fileTo; }
            set { _fileTo = value; }
        }

        public string ProductGuid
        {
            get { return _productGuid; }
            set { _productGuid = value; }
        }

        public bool IsKillFNC
        {
            get { return _fnc; }
            set { _fnc = value; }
        }

        public int Pid
        {
            get { return _pid; }
            set { _pid = value; }
        }

        public bool IsCmdLineCorrect
        {
            get { return _noCmdLineErrors; }
            set { _noCmdLineErrors = value; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// The getter returns the constructor's list instance, so callers can add entries without
        /// using the setter.
        /// </summary>
        public List<SActionDataCheck> ListActionDataCheck
        {
            get { return _listActionDataCheck; }
            set { _listActionDataCheck = value; }
        }
        #endregion Properties

        #region Private methods

        private struct SSwitch
        {
            public string Name;
            public string Value;
            public bool Status;
        }

        /// <summary>
        /// Example: {"-action","copy_file","--file_from","a.txt","-fnc"} gives Action CopyFile,
        /// FileFrom "a.txt", and fnc with an empty value; the result is true.
        /// </summary>
        private bool ParseCmdLine(string[] args)
        {
            bool bRes = true;
            for (int i = 0; i < args.Length; i++)
            {
                SSwitch s = ParseSwitch(args[i]);
                if (s.Status)
                {
                    // The next token becomes the value only if it is not itself a switch, and i++
                    // skips it so it is not read again; in "-fnc -pid 5", fnc gets no value and
                    // pid gets "5".
                    if (i + 1 < args.Length)
                    {
                        if (!ParseSwitch(args[i + 1]).Status)
                        {
                            s.Value = args[i + 1];
                            i++;
                        }
                    }
                    // A rejected switch does not stop the loop, so later switches are still
                    // stored.
                    if (!SaveSwitch(s)) bRes = false;
                }
                else   // not switch
                {
                    // A token left over after a switch has taken its one value lands here; in
                    // "-file_to a b", "a" is the value and "b" ends parsing with an error.
                    bRes = false;
                    _errorMessage = "Incorrect switch: " + args[i];
                    break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Names and action values must match exactly and are case-sensitive, with the leading
        /// dashes or slash already stripped by ParseSwitch.
        /// </summary>
        private bool SaveSwitch(SSwitch sw)
        {
            switch (sw.Name)
            {
                case "action":
                    switch (sw.Value)
                    {
                        case "intray":
                            _action = EAction.Intray;
                            break;
                        case "copy_file":
                            _action = EAction.CopyFile;
                            break;
                        case "close_all":
                            _action = EAction.CloseAll;
                            break;
                        case "hidden":
                            _action = EAction.Hidden;
                            break;
                        case "check":
                            _action = EAction.Check;
                            break;
                        case "restart":
                            _action = EAction.Restart;
                            break;
                        default:
                            _errorMessage = "Unknown action: " + sw.Value;
                            return false;
                    }
                    break;
                case "file_from":
                    _fileFrom = sw.Value;
                    break;
                case "file_to":
                    _fileTo = sw.Value;
                    break;
                case "product_guid":
                    _productGuid = sw.Value;
                    break;
                // A flag: any value it took from the next token is ignored.
                case "fnc":
                    _fnc = true;
                    break;
                case "pid":
                    // An empty, non-numeric or out-of-range value throws inside Convert.ToInt32;
                    // it is swallowed, so _pid keeps its previous value (0 by default) and no
                    // error is reported.
                    try
                    {
                        _pid = Convert.ToInt32(sw.Value);
                    }
                    catch { }
                    break;
                default:
                    _errorMessage = "Unknown switch: " + sw.Name;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Any token starting with '-' counts as a switch, so "-pid -5" reads "-5" as a switch
        /// named "5", not as the value; "--" is tested first so "--name" yields "name".
        /// </summary>
        private SSwitch ParseSwitch(string p)
        {
            SSwitch sw;
            sw.Name = "";
            sw.Value = "";
            sw.Status = true;
            if (p.StartsWith("--"))
            {
                sw.Name = p.Substring(2);
            }
            else if (p.StartsWith("-"))
            {
                sw.Name = p.Substring(1);
            }
            // where "/" separates folders (Mono on Linux) it starts a path, a value, not a switch
            else if (p.StartsWith("/") && System.IO.Path.DirectorySeparatorChar != '/')
            {
                sw.Name = p.Substring(1);
            }
            else
            {
                sw.Status = false;
            }
            return sw;
        }

        #endregion Private methods

    }
}
