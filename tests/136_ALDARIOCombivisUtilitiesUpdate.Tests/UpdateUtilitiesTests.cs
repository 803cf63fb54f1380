using System;
using ALDARIO.Combivis.Utilities.Update;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.Utilities.Update.Tests
{
    public class UpdateUtilitiesTests
    {
        [Fact]
        public void GivesTheUpdateComponentsOfPart086_CreatedOnceByTheComponentManager()
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);

            Assert.Equal("UpdateHelper", UpdateUtilities.UpdateHelper.GetType().Name);
            Assert.Same(UpdateUtilities.UpdateHelper, UpdateUtilities.UpdateHelper);
            Assert.Equal("UpdateManager", UpdateUtilities.UpdateManager.GetType().Name);
            IUpdateFollowUpAction restart = UpdateUtilities.UpdateFollowUpAction_RestartProgram;
            Assert.Equal(new Guid("{301DB26E-3626-4332-8EF6-BE7343242B83}"), restart.ID);
            Assert.Same(restart, UpdateUtilities.UpdateFollowUpAction_RestartProgram);
            Assert.Equal(new[] { UpdateUtilities.UpdateFollowUpAction_TerminateProgram.ID }, restart.GetIncludingFollowUpActions());
        }
    }
}
