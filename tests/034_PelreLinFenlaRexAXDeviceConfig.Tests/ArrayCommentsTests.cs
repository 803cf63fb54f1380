using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using Xunit;
using ArrayCommentUtility = PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.Utility;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// Job: comments of array elements. The command opens a dialog on the variable focused in a declaration editor; the
    /// comments are kept as attributes of the variable, one per element index ('SUB__CMT[i,j]:text').
    /// </summary>
    public class ArrayCommentsTests
    {
        static readonly Guid ARRAY_COMMENTS = new Guid("{68DA5D3E-8C87-4A97-A630-6034E4E29F7D}");

        [Fact]
        public void ArrayCommentsCommand_IsAContextMenuCommandOfTheDeclarationEditor_AndKeysCommentsByElementIndex()
        {
            Host.Start();
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(ARRAY_COMMENTS);
            Assert.Equal("Array Comments", command.Name);

            // No declaration editor in front: nothing to comment.
            SystemInstances.Engine.Frame.ActiveView = null;
            Assert.False(((IStandardCommand)command).Enabled);
            Assert.False(((IStandardCommand)command).IsVisible(true));
            Assert.False(((IStandardCommand)command).IsVisible(false));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch("x"));

            // The element a comment row belongs to: the index of the last element of the path, without spaces.
            Assert.Equal("[1,3]", ArrayCommentUtility.GetArrayIndex("Motors[2].Axis[1, 3]"));
            Assert.Equal("[4]", ArrayCommentUtility.GetArrayIndex("Limits [4]"));
            Assert.Equal(string.Empty, ArrayCommentUtility.GetArrayIndex("Motors.Axis"));
            Assert.Equal("left $7C right", ArrayCommentUtility.GetEscapeSpliter("left | right"));
            Assert.Equal(" the text", ArrayCommentUtility.GetAttributeValue("'SUB__CMT[1,3]': the text"));
        }
    }
}
