/*
 * A node in the parameter category tree, identified by an integer id. Adding a child through Add
 * also links that child back to its parent.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    class CategoryTreeItem : ObservableObject, ICategoryTreeItem
    {
        public List<CategoryTreeItem> SubCategories{get; private set;} = new List<CategoryTreeItem>();

        public CategoryTreeItem(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        public CategoryTreeItem(int id, string name, bool isModuleCategory)
            :this(id, name)
        {
            IsModuleCategory = isModuleCategory;
        }
        public int Id { get; private set; }

        public string Name { get; private set; }

        public CategoryTreeItem Parent { get; private set;}

        public bool IsModuleCategory { get; }

        /// <summary>
        /// This is the only place Parent is set, so a node never passed to Add keeps a null Parent
        /// and is treated as a root.
        /// </summary>
        public void Add(CategoryTreeItem item)
        {
            SubCategories.Add(item);
            item.Parent = this;
        }
    }
}
