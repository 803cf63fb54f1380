/*
 * Builds a DiagnosisDB from two JSON resources embedded in this assembly: the main diagnosis table
 * and a PDO table. The PDO entries are appended after the main ones. Lookups take the first match,
 * so a main entry hides a PDO entry with the same device, category and error code. Each call reads
 * and parses both resources again.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Provides the diagnosis database read from the embedded resources
    /// </summary>
    internal class DiagnosisDbProvider
    {
        private const string DIAGNOSIS_DB = "PelreLin.FenlaRex.Diagnosis.DiagnosisDb.DiagnosisDb.json";
        private const string PDO_DIAGNOSIS_DB = "PelreLin.FenlaRex.Diagnosis.DiagnosisDb.PdoDiagnosisDb.json";

        internal DiagnosisDB GetDiagnosisDB()
        {
            DiagnosisDB diagnosisDB = null;
            Assembly assembly = typeof(DiagnosisDbProvider).Assembly;
            // If no resource has this name, the stream is null and the StreamReader constructor
            // throws.
            using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream(DIAGNOSIS_DB)))
            {
                diagnosisDB = JsonConvert.DeserializeObject<DiagnosisDB>(sr.ReadToEnd());
            }

            DiagnosisDB pdoDiagnosisDB = null;
            using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream(PDO_DIAGNOSIS_DB)))
            {
                pdoDiagnosisDB = JsonConvert.DeserializeObject<DiagnosisDB>(sr.ReadToEnd());
            }
            // PDO entries are appended only when that file yields a non-empty list, and they go
            // into the list read from the main file.
            if(pdoDiagnosisDB._diagnosisInfoList != null && pdoDiagnosisDB._diagnosisInfoList.Any())
            {
                diagnosisDB._diagnosisInfoList.AddRange(pdoDiagnosisDB._diagnosisInfoList);
            }
            return diagnosisDB;
        }
    }
}
