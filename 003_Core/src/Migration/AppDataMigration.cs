/*
 * Moves user data left in older per-user folders (the Personal folder and a preview cache under
 * ApplicationData) into the current data, cache and log locations, then removes the old folders
 * once they hold no files. MigrateAppData is the only entry point; it runs each step in a fixed
 * order and maps each step's 0–1 progress onto one overall range. Each step catches and logs its
 * own exceptions, so a failure in one does not stop the others. MigrateFiles does the per-file
 * moves for three of the steps and overwrites files that already exist at the target.
 */
using Lantevex.QuataTor.Common.Abstractions.Settings;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.Settings;
using System;
using System.IO;
using static Lantevex.QuataTor.Common.Consts;
using static Lantevex.QuataTor.Common.Consts.DataSubFolders;

namespace Lantevex.QuataTor.Core.Migration
{
    public static class AppDataMigration
    {
        /// <summary>
        /// Old paths are computed once when the class is first used, from the current user's
        /// special folders. The library, account config, shape library and log paths all sit below
        /// this folder, so their migration must run before it can be deleted.
        /// </summary>
        private static readonly string OldDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AppName);
        /// <summary>
        /// Only the parent of this folder is checked for emptiness and deleted at the end of
        /// MigrateAppData.
        /// </summary>
        private static readonly string OldCacheDirectory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName), "PreviewCache");
        private static readonly string OldLibrariesDirectory = Path.Combine(OldDataDirectory, "Libraries");
        private static readonly string OldAccountConfigFile = Path.Combine(OldDataDirectory, "accountconfig.cfg");
        private static readonly string OldLocalShapeLibrariesDirectory = Path.Combine(OldDataDirectory, LocalShapeLibraries);
        private static readonly string OldLogDirectory = Path.Combine(OldDataDirectory, LogDirectory);

        /// <summary>
        /// Progress is split between the two old roots. When both exist, libraryShapesFactor is
        /// 0.5, so user data fills 0–0.495 and the cache fills 0.5–1. When only one exists, that
        /// one takes the whole range. For example, with only the user data folder, shape libraries
        /// report 0–0.7, the account config 0.71, the library folder 0.71–0.9, then 0.98 and 0.99.
        /// Each call passes the previously returned value back to the delegate.
        /// </summary>
        public static void MigrateAppData(ProgressDelegate onProgress = null)
        {
            double lastReportedProgress;
            if (onProgress == null) onProgress = value => { };
            // NaN marks that nothing has been reported yet.
            lastReportedProgress = onProgress.Invoke(0d, double.NaN);

            try
            {
                bool migrateUserDataDir = Directory.Exists(OldDataDirectory);
                bool migrateCacheDir = Directory.Exists(OldCacheDirectory);
                float libraryShapesFactor = migrateUserDataDir && migrateCacheDir ? 0.5f : 1f;

                if (migrateUserDataDir)
                {
                    MigrateShapeLibraries(value => lastReportedProgress = onProgress.Invoke(value * 0.7f * libraryShapesFactor, lastReportedProgress));
                    lastReportedProgress = onProgress.Invoke(0.7f * libraryShapesFactor, lastReportedProgress);
                    MigrateAccountConfig();
                    lastReportedProgress = onProgress.Invoke(0.71f * libraryShapesFactor, lastReportedProgress);
                    MigrateLibraryFolder(OldLibrariesDirectory, value => lastReportedProgress = onProgress.Invoke((0.71f + value * 0.19f) * libraryShapesFactor, lastReportedProgress));
                    lastReportedProgress = onProgress.Invoke(0.98f * libraryShapesFactor, lastReportedProgress);
                    MigrateLogFiles(OldLogDirectory);
                    lastReportedProgress = onProgress.Invoke(0.99f * libraryShapesFactor, lastReportedProgress);

                    // The folder is deleted only if no file remains anywhere below it, so files
                    // that failed to move stay in place.
                    if (Directory.GetFiles(OldDataDirectory, "*.*", SearchOption.AllDirectories).Length == 0)
                    {
                        Directory.Delete(OldDataDirectory, true);
                    }
                }

                if (migrateCacheDir)
                {
                    // 1 - factor is the start of the cache range: 0.5 when both roots exist, and 0
                    // when only the cache exists.
                    MigratePreviewCache(value => lastReportedProgress = onProgress.Invoke(1f - libraryShapesFactor + value * libraryShapesFactor, lastReportedProgress));
                    string oldCacheParentDirectory = Directory.GetParent(OldCacheDirectory).FullName;

                    if (Directory.GetFiles(oldCacheParentDirectory, "*.*", SearchOption.AllDirectories).Length == 0)
                    {
                        Directory.Delete(oldCacheParentDirectory, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating old user user directory '{0}' to new location '{1}'.", ex, new object[] { OldDataDirectory, DataDirectory });
            }

            // This always reports completion, including after an error, so the caller's progress
            // always ends at 1.
            onProgress.Invoke(1d, lastReportedProgress);
        }

        private static void MigrateShapeLibraries(ProgressDelegate onProgress)
        {
            try
            {
                MigrateFiles(OldLocalShapeLibrariesDirectory, LocalShapeLibrariesDirectory, onProgress);
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating shape libraries", ex);
            }
        }
        
        /// <summary>
        /// The old config replaces any file at the new location. If the target folder is missing,
        /// it is created, and there is nothing to delete.
        /// </summary>
        private static void MigrateAccountConfig()
        {
            try
            {
                if (File.Exists(OldAccountConfigFile))
                {
                    string accountConfigDirectory = Path.GetDirectoryName(AccountConfigFileName);
                    if (!Directory.Exists(accountConfigDirectory))
                    {
                        Directory.CreateDirectory(accountConfigDirectory);
                    }
                    else if (File.Exists(AccountConfigFileName))
                    {
                        File.Delete(AccountConfigFileName);
                    }

                    File.Move(OldAccountConfigFile, AccountConfigFileName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating account config", ex);
            }
        }

        private static void MigratePreviewCache(ProgressDelegate onProgress)
        {
            try
            {
                MigrateFiles(OldCacheDirectory, DataDirectory, onProgress);
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating preview cache", ex);
            }
        }

        /// <summary>
        /// The argument is the old log folder, which lies below the old data folder. The two
        /// settings files are deleted rather than moved. The main log and trace files are moved
        /// only when no file of the same name exists in the log folder, and otherwise the old copy
        /// is dropped. Rotated trace files are renumbered into the new trace-N.log scheme.
        /// </summary>
        private static void MigrateLogFiles(string oldDataDirectory)
        {
            try
            {
                if (Directory.Exists(oldDataDirectory))
                {
                    // delete custom settings
                    string oldFile = Path.Combine(oldDataDirectory, DefaultSettingsRepository.CustomSettingsFileName);
                    if (File.Exists(oldFile))
                    {
                        File.Delete(oldFile);
                    }

                    // delete log settings
                    oldFile = Path.Combine(oldDataDirectory, DefaultSettingsRepository.LogSettingsFileName);
                    if (File.Exists(oldFile))
                    {
                        File.Delete(oldFile);
                    }

                    // move / delete log file
                    oldFile = Path.Combine(oldDataDirectory, "ShapeChef.log");
                    string newFile = Path.Combine(LogFileDirectory, Path.GetFileName(oldFile));
                    if (File.Exists(oldFile))
                    {
                        if (!File.Exists(newFile))
                        {
                            File.Move(oldFile, newFile);
                        }
                        else
                        {
                            File.Delete(oldFile);
                        }
                    }

                    // move / delete trace file
                    oldFile = Path.Combine(oldDataDirectory, "ShapeChef.trace.log");
                    newFile = Path.Combine(LogFileDirectory, Path.GetFileName(oldFile));
                    if (File.Exists(oldFile))
                    {
                        if (!File.Exists(newFile))
                        {
                            File.Move(oldFile, newFile);
                        }
                        else
                        {
                            File.Delete(oldFile);
                        }
                    }

                    // move log files
                    int newFileIndex = 1;
                    while (newFileIndex < 5 && File.Exists(Path.Combine(LogFileDirectory, string.Format("trace-{0}.log", newFileIndex))))
                    {
                        newFileIndex++;
                    }

                    // newFileIndex advances on every pass, even when that old file is missing, so
                    // old index k always maps to start + k. For example, if trace-1 and trace-2
                    // exist, the start is 3: old index 0 goes to trace-3, old index 1 goes to
                    // trace-4, and indexes 2–4 are deleted.
                    for (int oldFileIndex = 0; oldFileIndex < 5; oldFileIndex++, newFileIndex++)
                    {
                        // Index 0 is the unsuffixed trace file name, and indexes 1–4 insert ".N"
                        // before ".log".
                        oldFile = Path.Combine(oldDataDirectory, string.Format("ShapeChef.trace{0}.log", oldFileIndex > 0 ? $".{oldFileIndex}" : string.Empty));
                        if (File.Exists(oldFile))
                        {
                            if (newFileIndex < 5)
                            {
                                newFile = Path.Combine(LogFileDirectory, string.Format("trace-{0}.log", newFileIndex));
                                Logger.Info("Moving '{0}' to '{1}'", oldFile, newFile);
                                try
                                {
                                    // A failed move is logged and the old file is left in place.
                                    // That keeps the folder non-empty, so it will not be deleted
                                    // below.
                                    File.Move(oldFile, newFile);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("Error moving '{0}' to '{1}'", ex, oldFile, newFile);
                                }
                            }
                            else
                            {
                                try
                                {
                                    File.Delete(oldFile);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("Error deleting '{0}'", ex, oldFile);
                                }
                            }
                        }
                    }

                    if (Directory.GetFiles(oldDataDirectory, "*.*", SearchOption.AllDirectories).Length == 0)
                    {
                        Directory.Delete(oldDataDirectory, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating log files", ex);
            }
        }

        private static void MigrateLibraryFolder(string oldLibrariesDirectory, ProgressDelegate onProgress)
        {
            try
            {
                MigrateFiles(oldLibrariesDirectory, CacheDirectory, onProgress);
            }
            catch (Exception ex)
            {
                Logger.Error("Error migrating libraries home directory", ex);
            }
        }

        /// <summary>
        /// Recreates the relative layout of every file below oldDirectory under newDirectory. A
        /// missing or empty source goes straight from 0 to 1. Listing the files counts as the first
        /// 0.02 of progress, and the remaining 0.98 is shared evenly per file. For example, with 4
        /// files, progress after the second file is 0.02 + 2/4 × 0.98 = 0.51.
        /// </summary>
        private static void MigrateFiles(string oldDirectory, string newDirectory, ProgressDelegate onProgress)
        {
            if (onProgress == null) onProgress = value => { };
            double lastReportedProgress = onProgress.Invoke(0d, double.NaN);
            if (Directory.Exists(oldDirectory))
            {
                string[] oldFiles = Directory.GetFiles(oldDirectory, "*.*", SearchOption.AllDirectories);
                lastReportedProgress = onProgress.Invoke(0.02f, lastReportedProgress);

                for (int i = 0; i < oldFiles.Length; i++)
                {
                    string oldFile = oldFiles[i];
                    // Strips the source prefix plus one separator. For example, oldDirectory
                    // "C:\old" and file "C:\old\a\b.dat" give "a\b.dat". This relies on
                    // oldDirectory having no trailing separator.
                    string newFile = Path.Combine(newDirectory, oldFile.Remove(0, oldDirectory.Length + 1));

                    Logger.Info("Moving '{0}' to '{1}'", oldFile, newFile);
                    try
                    {
                        string newFileDirectory = Path.GetDirectoryName(newFile);
                        // An existing target can only be present when its folder already exists,
                        // so the delete is checked only in that branch.
                        if (!Directory.Exists(newFileDirectory))
                        {
                            Directory.CreateDirectory(newFileDirectory);
                        }
                        else if (File.Exists(newFile))
                        {
                            File.Delete(newFile);
                        }

                        File.Move(oldFile, newFile);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error moving '{0}' to '{1}'", ex, oldFile, newFile);
                    }

                    lastReportedProgress = onProgress.Invoke(0.02f + (float) (i + 1) / (float) oldFiles.Length * 0.98f, lastReportedProgress);
                }
            }

            onProgress.Invoke(1d, lastReportedProgress);
        }
    }
}
