/*
 * Checks that the in-memory unit of work hides unsaved inserts from All and that Refresh discards
 * them.
 */
using System.Linq;
using Spruce.DataLayer.Model;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.Mocks
{
    /// <summary>
    /// The mocks' in-memory unit of work.
    /// </summary>
    public class MockUnitOfWorkTests
    {
        [Fact]
        public void UnsavedTestResultsStayOutOfAllAndRefreshDropsThem()
        {
            var unitOfWork = new MockUnitOfWork();
            unitOfWork.TestResultRepository.Insert(new TestResultEntity());
            unitOfWork.Save();

            unitOfWork.TestResultRepository.Insert(new TestResultEntity());
            // Only the saved row counts, although two have been inserted.
            Assert.Single(unitOfWork.TestResultRepository.All);
            unitOfWork.Refresh();
            unitOfWork.Save();

            // The saved row got Id 1 and nothing else was written.
            Assert.Equal(new long[] { 1 }, unitOfWork.TestResultRepository.All.Select(t => t.Id));
        }
    }
}
