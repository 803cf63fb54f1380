using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class PropertyCheckerTests
    {
        static ILibraryPropertyCheckerService Checker
        {
            get
            {
                _ = Host.Root;
                return ComponentManager.Singleton.CreateInstance<ILibraryPropertyCheckerService>(new Guid("bbbbbbbb-8689-48f0-94e0-ddc175a8b82d"));
            }
        }

        /// <summary>A title or company may not hold the characters of a display name's frame, nor start or end with a space.</summary>
        [Fact]
        public void TitleAndCompany_AreCheckedForTheCharactersOfADisplayName()
        {
            Assert.Equal(new[] { ELibraryPropertyCheckResult.Ok }, Checker.CheckTitle("Motion Base").ToArray());
            Assert.Equal(new[] { ELibraryPropertyCheckResult.ForbiddenCharacter }, Checker.CheckTitle("Motion (Base)").ToArray());
            Assert.Equal(new[] { ELibraryPropertyCheckResult.ForbiddenCharacter, ELibraryPropertyCheckResult.LeadingOrClosingSpaceCharacter },
                Checker.CheckCompany(" Acme, Inc").ToArray());
        }
    }
}
