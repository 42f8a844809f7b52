/*
 * Checks the three-state check of CompanyGroup: its IsChecked is false when no branch is checked,
 * null when only some are and true when all are, and setting it to true checks every branch.
 */
using Registry_Management.Models;
using Xunit;

namespace Registry_Management.Tests
{
    public class CompanyGroupTests
    {
        [Fact]
        public void CompanyIsCheckedWhenAllBranchesAreAndPartlyWhenSomeAre()
        {
            var group = new CompanyGroup { Company = "Acme" };
            var north = new BranchItem { Branch = "North" };
            var south = new BranchItem { Branch = "South" };
            group.Branches.Add(north);
            group.Branches.Add(south);
            Assert.False(group.IsChecked);

            north.IsChecked = true;
            // Null is the mixed state here: one of the two branches is checked.
            Assert.Null(group.IsChecked);

            south.IsChecked = true;
            Assert.True(group.IsChecked);

            // Unchecking both branches must bring the group back to false, so the group follows
            // its branches in both directions, not only when they are checked.
            north.IsChecked = false;
            south.IsChecked = false;
            Assert.False(group.IsChecked);
        }

        [Fact]
        public void CheckingTheCompanyChecksEveryBranch()
        {
            var group = new CompanyGroup { Company = "Acme" };
            group.Branches.Add(new BranchItem { Branch = "North" });
            group.Branches.Add(new BranchItem { Branch = "South" });

            group.IsChecked = true;

            Assert.All(group.Branches, b => Assert.True(b.IsChecked));
            Assert.True(group.IsChecked);
        }
    }
}
