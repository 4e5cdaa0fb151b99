using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.Models
{
    /// <summary>
    /// Holds an auction's outcome as three strings: the declarer's seat letter, the contract, and
    /// the contract followed by the declarer. Outside this assembly it is built only through the
    /// static factories. Create and CreateWithDoublingAction format through
    /// BuildFinalContractString, and CreateEmpty leaves all three strings null. CreatePassContract
    /// gives "Pass" for both Contract and FullContract with an empty declarer, so IsEmpty is false
    /// and IsPass is true for it.
    /// </summary>
    public class FinalContract
    {
        public string Declarer { get; }
        public string FullContract { get; } //final contract with doubles and declarer eg 4HX(E)
        public string Contract { get; } //contract without declarer eg 4HX

        internal FinalContract(string declarer, string fullContract, string call)
        {
            Declarer = declarer;
            FullContract = fullContract;
            Contract = call;
        }

        internal FinalContract(string declarer, string call)
        {
            Declarer = declarer;
            FullContract = call + declarer;
            Contract = call;
        }

        internal FinalContract(string declarer)
        {
            Declarer = declarer;
            FullContract = null;
            Contract = null;
        }

        /// <summary>
        /// Example: East, "4H" and "X" give Contract "4HX", FullContract "4HX(E)" and Declarer "E".
        /// </summary>
        public static FinalContract CreateWithDoublingAction(PositionType declarer, string call, string doublingAction)
        {
            string finalCall = call + doublingAction;
            string fullContractString = BuildFinalContractString(call, doublingAction, declarer);
            return new FinalContract(DeclarerToString(declarer), fullContractString, finalCall);
        }

        public static FinalContract Create(PositionType declarer, string call)
        {
            string declarerString = DeclarerToString(declarer);
            string fullContractString = BuildFinalContractString(call, null, declarer);
            return new FinalContract(declarerString, fullContractString, call);
        }

        public static FinalContract CreateEmpty()
        {
            return new FinalContract(null);
        }

        /// <summary>
        /// The two-argument constructor sets FullContract to call plus declarer, so the empty
        /// declarer leaves it as "Pass", with no parentheses.
        /// </summary>
        public static FinalContract CreatePassContract()
        {
            return new FinalContract(string.Empty, "Pass");
        }

        /// <summary>
        /// The doubling action is added only when it is not blank. The parentheses are added only
        /// when DeclarerToString returns a letter, so any other PositionType value leaves the bare
        /// contract.
        /// </summary>
        internal static string BuildFinalContractString(string suitCall, string doublingAction, PositionType declarer)
        {
            string declarerString = DeclarerToString(declarer);
            string contract = suitCall;

            if (!string.IsNullOrWhiteSpace(doublingAction)) contract += doublingAction;

            if (!string.IsNullOrWhiteSpace(declarerString)) contract = contract + "(" + declarerString + ")";

            return contract;
        }

        /// <summary>
        /// Maps the four seats to the single letters in Bid72Constants.Bidding.Positions; any other
        /// value gives null.
        /// </summary>
        internal static string DeclarerToString(PositionType declarer)
        {
            switch (declarer)
            {
                case PositionType.East:
                    return Bid72Constants.Bidding.Positions.East;
                case PositionType.West:
                    return Bid72Constants.Bidding.Positions.West;
                case PositionType.North:
                    return Bid72Constants.Bidding.Positions.North;
                case PositionType.South:
                    return Bid72Constants.Bidding.Positions.South;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True for CreateEmpty results and for any contract whose FullContract is blank.
        /// </summary>
        public bool IsEmpty() => string.IsNullOrWhiteSpace(FullContract);

        /// <summary>
        /// True for the contract of a passed-out auction, whose Contract is "Pass".
        /// </summary>
        public bool IsPass() => Contract == Bid72Constants.Bidding.PassStringRepresenation;
    }
}
