using System;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Node;
using PELTELOR.ElreVia.ToolBox;
using PixelFormat = System.Windows.Media.PixelFormat;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel.Declaration;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.EvvoLia.Extensions;
using System.Windows.Media;
using PELTELOR.ElreVia.Core.Extensions;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// Creates the tree node items of the tool box.
    /// </summary>
    public static class CalleTiaTreeNodeItemCreater
    {
        #region Fields

        /// <summary>
        /// Cached per process; each getter below loads its image on first use and returns the same
        /// instance afterwards.
        /// </summary>
        private static BitmapImage _defaultCategoryImage;
        private static BitmapImage _defaultFunctionBlockImage;
        private static BitmapImage _defaultFunctionImage;
        private static BitmapImage _defaultPOUImage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the default category image.
        /// </summary>
        /// <value>
        /// The default category image.
        /// </value>
        public static BitmapImage DefaultCategoryImage
        {
            get
            {
                if (_defaultCategoryImage != null)
                {
                    return _defaultCategoryImage;
                }
                // The pack-style URI resolves the image from this assembly's embedded resources.
                _defaultCategoryImage = new BitmapImage(new Uri(@"/RALLAVIK.EvvoLia.Addon;component/Resources/Category.png", UriKind.RelativeOrAbsolute));

                return _defaultCategoryImage;
            }
        }

        /// <summary>
        /// Gets the default function block image.
        /// </summary>
        /// <value>
        /// The default function block image.
        /// </value>
        public static BitmapImage DefaultFunctionBlockImage
        {
            get
            {
                if (_defaultFunctionBlockImage != null)
                {
                    return _defaultFunctionBlockImage;
                }
                _defaultFunctionBlockImage = new BitmapImage(new Uri(@"/RALLAVIK.EvvoLia.Addon;component/Resources/DefaultFunctionBlock.png", UriKind.RelativeOrAbsolute));

                return _defaultFunctionBlockImage;
            }
        }

        /// <summary>
        /// Gets the default function image.
        /// </summary>
        /// <value>
        /// The default function image.
        /// </value>
        public static BitmapImage DefaultFunctionImage
        {
            get
            {
                if (_defaultFunctionImage != null)
                {
                    return _defaultFunctionImage;
                }
                // BeginInit and EndInit must bracket the UriSource assignment; setting the source
                // outside that pair does not load the image.
                _defaultFunctionImage = new BitmapImage();
                _defaultFunctionImage.BeginInit();
                _defaultFunctionImage.UriSource = new Uri(@"/RALLAVIK.EvvoLia.Addon;component/Resources/DefaultFunction.png", UriKind.RelativeOrAbsolute);
                _defaultFunctionImage.EndInit();

                return _defaultFunctionImage;
            }
        }

        /// <summary>
        /// Gets the default POU image.
        /// </summary>
        /// <value>
        /// The default POU image.
        /// </value>
        public static BitmapImage DefaultPOUImage
        {
            get
            {
                if (_defaultPOUImage != null)
                {
                    return _defaultPOUImage;
                }
                _defaultPOUImage = new BitmapImage();
                _defaultPOUImage.BeginInit();
                _defaultPOUImage.UriSource = new Uri(@"/RALLAVIK.EvvoLia.Addon;component/Resources/defaultPOU.png", UriKind.RelativeOrAbsolute);
                _defaultPOUImage.EndInit();

                return _defaultPOUImage;
            }
        }

        #endregion Properties

        #region Methods

        #region Create CalleTiaItemNode

        /// <summary>
        /// Builds the item node.
        /// </summary>
        /// <param name="toolBoxItem">The tool box item.</param>
        /// <param name="categoryTypes">The category types.</param>
        /// <param name="currentViewTypeID">The current view type ID.</param>
        /// <returns>The toolbox tree item instance.</returns>
        public static ICalleTiaTreeNodeItem BuildItemNode(IToolBoxItem toolBoxItem, CategoryTypes categoryTypes, string currentViewTypeID)
        {
            // Delegates with no parent and an empty data format.
            return BuildItemNode(null, toolBoxItem, categoryTypes, string.Empty, currentViewTypeID);
        }

        /// <summary>
        /// Builds the item node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="op">The op.</param>
        /// <param name="libTitle">The library title.</param>
        /// <param name="categoryTypes">The category types.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="currentViewTypeID">The current view type ID.</param>
        /// <returns>
        /// The instance of tool box treenode item.
        /// </returns>
        public static ICalleTiaTreeNodeItem BuildItemNode(ICalleTiaTreeNodeItem parent, string name, string description, Operator op, string libTitle, CategoryTypes categoryTypes,
            string dataFormat, string currentViewTypeID)
        {
            // An empty or null name yields no node, so callers must handle a null result.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // The node keeps this wrapper as its entry, so the display name comes from the
            // wrapper's Name rather than the raw argument.
            var item = new CalleTiaItem(name, description, op, libTitle);

            // A null description is stored as an empty string so bindings never see null.
            return new CalleTiaItemNode(parent)
            {
                DisplayName = item.Name,
                IsItem = true,
                CategoryType = categoryTypes,
                Description = description ?? string.Empty,
                ItemEntry = item,
                CurrentViewTypeID = currentViewTypeID,
                Glyph = item.SmallIcon == null
                    ? null
                    : Imaging.CreateBitmapSourceFromHIcon(
                        item.SmallIcon.Handle,
                        new System.Windows.Int32Rect(0, 0, item.SmallIcon.Width, item.SmallIcon.Height),
                        BitmapSizeOptions.FromEmptyOptions()),
                DataFormat = dataFormat

            };
        }

        /// <summary>
        /// Builds the item node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="toolBoxItem">The tool box item.</param>
        /// <param name="categoryTypes">The category types.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="currentViewTypeID">The current view tyoe id.</param>
        /// <returns>The instance of toolbox tree node item.</returns>
        public static ICalleTiaTreeNodeItem BuildItemNode(ICalleTiaTreeNodeItem parent, IToolBoxItem toolBoxItem, CategoryTypes categoryTypes,
             string dataFormat, string currentViewTypeID)
        {
            // Only reorders arguments; the dataFormat and categoryTypes overloads differ just in
            // parameter order, so swapping them by mistake binds the other overload.
            return BuildItemNode(parent, toolBoxItem, dataFormat, categoryTypes, currentViewTypeID);
        }

        /// <summary>
        /// Builds the item node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="toolBoxItem">The tool box item.</param>
        /// <param name="dataFormat">The data format.</param>
        /// <param name="categoryTypes">The category types.</param>
        /// <param name="currentViewTypeID">The current view type ID.</param>
        /// <returns>The instance of toolbox treenode item.</returns>
        public static ICalleTiaTreeNodeItem BuildItemNode(ICalleTiaTreeNodeItem parent, IToolBoxItem toolBoxItem, 
            string dataFormat, CategoryTypes categoryTypes, string currentViewTypeID)
        {
            // A missing tool box item yields no node rather than throwing.
            if (toolBoxItem == null)
            {
                return null;
            }

            // Unlike the name-based overload, the description is copied as given and may be null.
            // The icon handle is converted to a WPF bitmap sized to the icon, for example 16 by 16
            // for a 16 pixel icon; an item with no small icon gets no glyph.
            return new CalleTiaItemNode(parent)
            {
                DisplayName = toolBoxItem.Name,
                IsItem = true,
                CategoryType = categoryTypes,
                Description = toolBoxItem.Description,
                ItemEntry = toolBoxItem,
                CurrentViewTypeID = currentViewTypeID,
                Glyph = toolBoxItem.SmallIcon == null
                    ? null
                    : Imaging.CreateBitmapSourceFromHIcon(
                        toolBoxItem.SmallIcon.Handle,
                        new System.Windows.Int32Rect(0, 0, toolBoxItem.SmallIcon.Width, toolBoxItem.SmallIcon.Height),
                        BitmapSizeOptions.FromEmptyOptions()),
                DataFormat = dataFormat

            };
        }

        /// <summary>
        /// Builds the category node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="categoryTypes">The category types.</param>
        /// <returns>The category node, or null if the name is empty.</returns>
        public static ICalleTiaTreeNodeItem BuildCategoryNode(ICalleTiaTreeNodeItem parent, string name, string description, CategoryTypes categoryTypes)
        {
            // Categories need a name to display; an empty one yields null.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Category nodes carry no item entry or view type, and always show the shared default
            // category image.
            return new CalleTiaItemNode(parent)
            {
                DisplayName = name,
                IsItem = false,
                CategoryType = categoryTypes,
                Description = description ?? string.Empty,
                Glyph = DefaultCategoryImage
            };
        }

        #endregion Create CalleTiaItemNode

        #endregion Methods

    }
}
