/*
 * Unit checks of the shared bidding helpers: turn order around the table, call ranking, final
 * contract naming, calls string serialization, point group parsing and date text. Calls strings
 * separate calls with '|', and an empty slot is a pass, as the contract cases show. Only the date
 * test changes global state, CurrentCulture, and it restores it in finally.
 */
using System;
using System.Globalization;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Extensions;
using Belnolin.Core.Shared.Helpers;
using Belnolin.Core.Shared.PointRewardingSystem;
using Xunit;

namespace DorraNor.Tests.Shared
{
    public class BiddingRulesTests
    {
        /// <summary>
        /// With West dealing, call 2 is North and call 4 is South, so call 1 is the dealer's and
        /// turns go clockwise.
        /// </summary>
        [Theory]
        [InlineData(PositionType.West, 2, PositionType.North)]
        [InlineData(PositionType.West, 4, PositionType.South)]
        public void CallPositionRotatesClockwiseFromDealer(PositionType dealer, int callNumber, PositionType expected)
            => Assert.Equal(expected, BiddingHelper.GetCallPositionByNumber(callNumber, dealer));

        [Theory]
        [InlineData("2H", "2H", false)]
        [InlineData("1NT", "2C", false)]
        [InlineData("2NT", "2S", true)]
        [InlineData("3C", "2NT", true)]
        public void LegalNextCallMustOutrankTheHighestBid(string source, string target, bool higher)
        {
            // Rank goes by level, then strain: 2NT beats 2S and 3C beats 2NT, while an equal call
            // is not higher but counts as higher-or-equal.
            Assert.Equal(higher, BiddingHelper.IsSourceCallHigher(source, target));
            Assert.Equal(higher || source == target, BiddingHelper.IsSourceCallHigherOrEqual(source, target));
        }

        [Theory]
        [InlineData("", PositionType.North, null)]
        [InlineData("||||", PositionType.North, "Pass")]
        [InlineData("1H|X|XX||||", PositionType.North, "1HXX(N)")]
        [InlineData("1H|X|2H|X||||", PositionType.North, "2HX(N)")]
        [InlineData("1H||2H||||", PositionType.West, "2H(W)")]
        public void FinalContractNamesFirstDeclarerOfTheStrainWithDoubles(string calls, PositionType dealer, string expected)
        {
            // Empty calls give an empty contract with a null name, and four passes give Pass. In
            // 1H X 2H X with North dealing, hearts were first bid by North, so North declares 2HX.
            // With West dealing 1H - 2H, West bid hearts first and declares.
            var contract = BiddingHelper.GetFinalContract(calls, dealer);
            Assert.Equal(expected, contract.FullContract);
            Assert.Equal(expected == null, contract.IsEmpty());
            Assert.Equal(expected == "Pass", contract.IsPass());
        }

        /// <summary>
        /// Only North and South calls count, so from 1H 1S 2H 3C the answer is 2H, not 3C.
        /// </summary>
        [Fact]
        public void HighestNorthSouthBidSkipsEastWestCalls()
            => Assert.Equal("2H", BiddingHelper.GetHighestNorthSouthBid("1H|1S|2H|3C|", PositionType.North));

        [Theory]
        [InlineData(null, null)]
        [InlineData("", new string[0])]
        [InlineData("1H||", new[] { "1H", "" })]
        public void CallsStringRoundTrips(string serialized, string[] calls)
        {
            // Null maps to null both ways and an empty string to an empty array. Each call is
            // followed by '|', so 1H|| holds 1H and one empty call.
            Assert.Equal(calls, serialized.GetCallsArray());
            Assert.Equal(serialized, calls.SerializeToCallsString());
        }

        [Fact]
        public void PointGroupsLoseAPointPerPositionEvenWhenBlank()
        {
            // Groups start at 10 points and lose one per position, so the blank middle group still
            // uses 9 and 3NT gets 8; blank input gives no groups.
            var groups = PointContractsDeserializer.Deserialize("4H,4S||3NT");
            Assert.Equal(new[] { (10, "4H,4S"), (8, "3NT") }, groups.Select(g => (g.Points, g.Contracts)));
            Assert.Empty(PointContractsDeserializer.Deserialize(" "));
        }

        [Fact]
        public void DatesTravelAsDayMonthYearWhateverTheCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Under German culture the text must stay day/month/year with slashes, and ISO
                // input must be rejected; restoring the culture keeps other tests unaffected.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("05/03/2020", new DateTime(2020, 3, 5).FromDate());
                Assert.Equal(new DateTime(2020, 3, 5), "05/03/2020".ToDate());
                Assert.Throws<FormatException>(() => "2020-03-05".ToDate());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
