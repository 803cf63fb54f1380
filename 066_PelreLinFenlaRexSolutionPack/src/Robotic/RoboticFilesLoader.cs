using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>
    /// The files of the robotic template, in the folder SolutionPack/Robotic beside the program:
    /// robotList.json (the robot type tree), RoboticTemplate.project and RoboticTemplate.py (the
    /// setup script), and the robot pictures the tree names. robotList.json is an array of nodes
    /// { "Name", "AxisCount", "Image", "Description": { "Chs", "Eng" }, "SubCategories": [nodes] }.
    /// </summary>
    class RoboticFilesLoader : ITemplateFilesLoader
    {
        internal const string JSON_FILE_NAME = "robotList.json";
        internal const string TEMPLATE_PROJECT_FILE_NAME = "RoboticTemplate.project";
        internal const string SCRIPT_FILE_NAME = "RoboticTemplate.py";

        public string FolderPath { get; private set; }

        public string JsonFilePath { get; private set; }

        public string TemplateProjectPath { get; private set; }

        public string ScriptEngineFilePath { get; private set; }

        public void GetPrerequestFilesPath()
        {
            FolderPath = Path.Combine(ComponentManager.Singleton.RootFolder, "SolutionPack", "Robotic");
            JsonFilePath = Path.Combine(FolderPath, JSON_FILE_NAME);
            TemplateProjectPath = Path.Combine(FolderPath, TEMPLATE_PROJECT_FILE_NAME);
            ScriptEngineFilePath = Path.Combine(FolderPath, SCRIPT_FILE_NAME);
        }

        public bool IsCanReadJsonFile()
        {
            try
            {
                LoadRoboticItems();
                return true;
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(nameof(IsCanReadJsonFile), e.Message, e);
                return false;
            }
        }

        /// <summary>The root nodes of the robot type tree.</summary>
        public IList<IRoboticItem> LoadRoboticItems()
        {
            if (JsonFilePath == null)
                GetPrerequestFilesPath();
            var items = new List<IRoboticItem>();
            foreach (JObject node in JArray.Parse(File.ReadAllText(JsonFilePath)))
                items.Add(ReadItem(node));
            return items;
        }

        /// <summary>The full path of a picture named in the tree, or null when there is none.</summary>
        public string GetImagePath(string image)
        {
            if (string.IsNullOrEmpty(image) || FolderPath == null)
                return null;
            string path = Path.Combine(FolderPath, image);
            return File.Exists(path) ? path : null;
        }

        private static IRoboticItem ReadItem(JObject node)
        {
            var item = new RoboticItem
            {
                Name = (string)node["Name"],
                AxisCount = (string)node["AxisCount"],
                Image = (string)node["Image"]
            };
            var description = node["Description"] as JObject;
            item.Description = description == null
                ? new RoboticDescription()
                : new RoboticDescription { Chs = (string)description["Chs"], Eng = (string)description["Eng"] };
            var subCategories = node["SubCategories"] as JArray;
            if (subCategories != null)
            {
                foreach (JObject child in subCategories)
                    item.Add(ReadItem(child));
            }
            return item;
        }
    }
}
