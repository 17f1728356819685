using System.Collections.Generic;
using GfxUIMetro.ThreeDPage;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class ThreeDTests
    {
        [Fact]
        public void RowsChainAndTheOffsetsOfHiddenRowsPutTheNextRowInTheirPlace()
        {
            ThreeDSettingsCustomizationVM vm = new ThreeDSettingsCustomizationVM();
            List<string> changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.Equal(new[] { 4, 6, 8, 11 }, new[] { vm.AnisotropicFilteringPosition, vm.AnisotropicFilteringButtonsPosition, vm.VerticalSyncPosition, vm.AILPosition });

            // The offsets the 3D page sets when it hides the preset list, the custom settings and vertical sync.
            vm.BasicSettingsPosition = -4;
            vm.MoveAnisotropicFilteringButtons = -2;
            vm.MoveVerticalSync = -2;
            vm.MoveAIL = -3;
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { vm.AnisotropicFilteringPosition, vm.AnisotropicFilteringButtonsPosition, vm.VerticalSyncPosition, vm.AILPosition });
            Assert.Equal(new[] { "AnisotropicFilteringPosition", "AnisotropicFilteringButtonsPosition", "VerticalSyncPosition", "AILPosition" }, changed.GetRange(0, 4));
        }
    }
}
