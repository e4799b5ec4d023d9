/*
 * Makes the program run from a per-user working copy of its folder instead of from where it was
 * launched. When not already running from that copy, it reads the file version of ism2.exe in the
 * launch folder, the common program files install and the per-user install. If the working copy is
 * missing or older than the newest of these and is not running, the newest folder is copied over
 * it. The working copy is then started with this process's arguments. ValidateISMWorkCopy returns
 * true only when it has started that copy, telling the caller to exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Intel.SoftwareManager.Tools;

namespace Intel.SoftwareManager.Tasks
{
    public class ISMWorkCopyManager
    {
        private const string ISMInstallDirPathRef = @"\Intel\Intel Software Manager";
        private const string ISMWorkingCopyPathRef = @"\Intel Corporation\ism_current";
        private const string ISMExeName = "ism2.exe";

        /// <summary>
        /// Pairs a folder with the version of its ism2.exe so the newest folder can be picked.
        /// </summary>
        private struct ISMVersionInfo
        {
            public string Path;
            public FileVersionInfo FileVersionInfo;

            public ISMVersionInfo(string path, FileVersionInfo fileVersionInfo)
            {
                Path = path;
                FileVersionInfo = fileVersionInfo;
            }
        }

        /// <summary>
        /// Проверка Рабочей Копии ISM
        /// </summary>
        /// <returns></returns>
        public static bool ValidateISMWorkCopy()
        {
            bool isNeedRunISMCopy = false;

            // A run from the working copy skips all of this and returns false, so the copy itself
            // carries on.
            if (!IsWorkingCopy())
            {
                isNeedRunISMCopy = true;

                string ismInstallDirPerComputer = GetISMInstallDir(false);
                string ismInstallDirPerUser = GetISMInstallDir(true);
                string ismLaunchDir = Application.StartupPath;
                string ismWorkingCopyDir = GetISMWorkingCopyDir();

                string ismWorkingCopyFile = Path.Combine(ismWorkingCopyDir, ISMExeName);

                // The launch folder is always first, so it wins ties: a later entry replaces the
                // current newest only when strictly newer.
                List<ISMVersionInfo> ismVersionInfoSet = new List<ISMVersionInfo>(0);

                // Get Default Version of FVI Structure            
                ismVersionInfoSet.Add(new ISMVersionInfo(ismLaunchDir,
                                                         FileVersionInfo.GetVersionInfo(ismLaunchDir + @"\" + ISMExeName)));

                if (File.Exists(ismInstallDirPerComputer + @"\" + ISMExeName))
                {
                    ismVersionInfoSet.Add(new ISMVersionInfo(ismInstallDirPerComputer,
                                                     FileVersionInfo.GetVersionInfo(ismInstallDirPerComputer + @"\" + ISMExeName)));
                }

                if (File.Exists(ismInstallDirPerUser + @"\" + ISMExeName))
                {
                    ismVersionInfoSet.Add(new ISMVersionInfo(ismInstallDirPerUser,
                                                     FileVersionInfo.GetVersionInfo(ismInstallDirPerUser + @"\" + ISMExeName)));
                }


                // define Newer FVI
                ISMVersionInfo newerISMVersionInfo = ismVersionInfoSet[0];
                for (int i = 1; i < ismVersionInfoSet.Count; i++)
                {
                    if (CompareFileVersion(ismVersionInfoSet[i].FileVersionInfo, newerISMVersionInfo.FileVersionInfo) == 1)
                    {
                        newerISMVersionInfo = ismVersionInfoSet[i];
                    }
                }

                // Проверка FVI Рабочей Копии ISM
                bool isCopyWorkignCopy = false;
                // Copying is needed when the working copy is missing or older than the newest; an
                // equal version does not trigger it.
                if (File.Exists(ismWorkingCopyFile))
                {
                    FileVersionInfo currentVersionInfo = FileVersionInfo.GetVersionInfo(ismWorkingCopyFile);
                    if (CompareFileVersion(newerISMVersionInfo.FileVersionInfo, currentVersionInfo) == 1)
                    {
                        isCopyWorkignCopy = true;
                    }
                }
                else
                {
                    isCopyWorkignCopy = true;
                }

                // запуск КОпирования Рабочей Копии ISM
                if (isCopyWorkignCopy)
                {
                    // Copying is skipped when an ism2 process runs from the working copy path, and
                    // isNeedRunISMCopy stays true so the existing copy is launched; processes
                    // whose module path can't be read are ignored. When copying runs, its result
                    // decides whether the copy is launched.
                    var processes = Process.GetProcessesByName("ism2");
                    bool isWokingCopyProcess = false;
                    foreach (var process in processes)
                    {
                        try
                        {
                            if (process.MainModule.FileName.ToLower() == ismWorkingCopyFile.ToLower())
                            {
                                isWokingCopyProcess = true;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (!isWokingCopyProcess)
                    {
                        isNeedRunISMCopy = Tools.Tools.DirectoryCopy(newerISMVersionInfo.Path, ismWorkingCopyDir);
                    }
                }

                // run ISM Working Copy
                if (Kernel.CmdLine.Action == CmdLine.EAction.CloseAll)
                {
                    isNeedRunISMCopy = false;
                }

                // перезапускаем рабочую копию с параметрами запуска, чтобы убивать другие процессы
                if (isNeedRunISMCopy)
                {                    
                    try
                    {
                        // Removes the executable path from the full command line, then the empty
                        // quote pair left when it was quoted, e.g. "C:\x\ism2.exe" --action hidden
                        // becomes --action hidden.
                        string cmdLine =  Environment.CommandLine;
                        string f =  Environment.GetCommandLineArgs()[0];
                        cmdLine = cmdLine.Replace(f, "");
                        cmdLine = cmdLine.Replace("\"\"", "");
                        cmdLine = cmdLine.Trim();

                        Process.Start(ismWorkingCopyFile, cmdLine);
                    }
                    // if the working copy does not start, this process carries on as itself
                    catch (Exception) { isNeedRunISMCopy = false; }
                }
            }

            return isNeedRunISMCopy;
        }

        private static int CompareFileVersion(FileVersionInfo a, FileVersionInfo b)
        {
            int compareResult;
            if (a.FileMajorPart == b.FileMajorPart)
            {
                if (a.FileMinorPart == b.FileMinorPart)
                {
                    if (a.FileBuildPart == b.FileBuildPart)
                    {
                        if (a.FilePrivatePart == b.FilePrivatePart)
                        {
                            compareResult = 0;
                        }
                        else
                        {
                            compareResult = a.FilePrivatePart > b.FilePrivatePart ? 1 : -1;
                        }
                    }
                    else
                    {
                        compareResult = a.FileBuildPart > b.FileBuildPart ? 1 : -1;
                    }
                }
                else
                {
                    compareResult = a.FileMinorPart > b.FileMinorPart ? 1 : -1;
                }
            }
            else
            {
                compareResult = a.FileMajorPart > b.FileMajorPart ? 1 : -1;
            }

            return compareResult;
        }

        public static bool IsWorkingCopy()
        {
            // Case-sensitive substring test of the executable path against the working copy
            // folder.
            return Application.ExecutablePath.Contains(GetISMWorkingCopyDir());
        }

        public static string GetISMInstallDir(bool perUser)
        {
            // perUser picks Local Application Data, otherwise Common Program Files; both get the
            // same relative suffix.
            string dir = Environment.GetFolderPath(perUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonProgramFiles);
            dir += ISMInstallDirPathRef;
            return dir;
        }

        private static string GetISMWorkingCopyDir()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The Replace changes the suffix only where the separator is not a backslash.
            dir += ISMWorkingCopyPathRef.Replace('\\', Path.DirectorySeparatorChar);
            return dir;
        }
    }
}
