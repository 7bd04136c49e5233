/*
 * Builds a fixed family of token-type membership tables as public static bool arrays, each made by
 * passing one short list of numbers to BitArrayUtil.BoolArrayFromSet together with the common size
 * 161. The tables are filled by the static field initializers when the class is initialized, and
 * nothing in this class changes them afterwards. A caller tests membership by indexing a table
 * with a token type number. Many tables are built from one another's members by adding or removing
 * a few numbers, so the relations noted below are what keep related decisions consistent when a
 * list is edited.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Parsing.Gen 
{
  /// <summary>
  /// Precomputed token type sets used by the parser; each entry maps token type numbers below 161
  /// to true when in the set, allowing constant-time membership tests.
  /// </summary>
  public sealed class TokenBitsets
  {
    /// <summary>
    /// Every set shares the size 161, so all token type numbers used as indexes must lie in 0 to
    /// 160; a larger number would throw when the array is built or read.
    /// </summary>
    // C# 2.0: every set that holds the modifier "abstract" (12) also holds the contextual "partial"
    // (123), and every set that holds "typeof" (78) also holds "delegate" (27), which begins an
    // anonymous method.
    public static bool[] TokenBitset_0 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 109, 117, 128, 134, 107, 126, 13, 135, 14, 15, 16, 17, 18, 19, 10, 20, 21, 22, 104, 96, 23, 24, 25, 26, 27, 108, 127, 97, 29, 28, 30, 31, 98, 113, 32, 101, 33, 34, 35, 36, 37, 38, 8, 40, 39, 115, 41, 99, 122, 133, 5, 42, 43, 6, 46, 47, 45, 44, 48, 91, 93, 114, 49, 50, 89, 100, 121, 132, 106, 125, 120, 51, 116, 52, 53, 54, 55, 110, 129, 118, 56, 57, 58, 112, 131, 105, 124, 119, 59, 60, 61, 103, 92, 94, 62, 63, 64, 90, 65, 66, 95, 67, 68, 69, 70, 71, 11, 72, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 111, 130, 123});
    /// <summary>
    /// Sets are public static fields and not readonly, so any code can replace or mutate them and
    /// change parser decisions for all callers.
    /// </summary>
    public static bool[] TokenBitset_1 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{32, 5, 93, 92, 64});
    /// <summary>
    /// Six members; all but 93 are exactly the numbers that TokenBitset_26 lacks when compared with
    /// TokenBitset_6.
    /// </summary>
    public static bool[] TokenBitset_2 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{134, 97, 93, 89, 120, 119});
    /// <summary>
    /// Several sets differ from neighbours by only a few members; a change to the token numbering
    /// has to be applied to every set consistently, or the parser will accept or reject the wrong
    /// tokens.
    /// </summary>
    public static bool[] TokenBitset_3 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 17, 10, 20, 21, 25, 29, 101, 35, 38, 8, 5, 6, 45, 50, 89, 106, 120, 52, 53, 54, 105, 119, 65, 67, 68, 71, 11, 74, 102, 76, 78, 79, 80, 81, 83, 86, 27});
    /// <summary>
    /// TokenBitset_3 with 56 and 63 added; each of the two tables is read separately, so the extra
    /// pair only affects code that indexes this one.
    /// </summary>
    public static bool[] TokenBitset_4 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 17, 10, 20, 21, 25, 29, 101, 35, 38, 8, 5, 6, 45, 50, 89, 106, 120, 52, 53, 54, 56, 105, 119, 63, 65, 67, 68, 71, 11, 74, 102, 76, 78, 79, 80, 81, 83, 86, 27});
    /// <summary>
    /// The largest tables here; TokenBitset_6 on the next line is this same list with 91 removed,
    /// so an edit to one usually belongs in both.
    /// </summary>
    public static bool[] TokenBitset_5 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 109, 117, 128, 134, 107, 126, 13, 15, 17, 20, 22, 104, 96, 23, 25, 27, 108, 127, 97, 29, 31, 98, 113, 32, 33, 34, 38, 115, 99, 122, 133, 5, 43, 46, 47, 45, 48, 91, 93, 114, 50, 89, 100, 121, 132, 106, 125, 120, 116, 52, 54, 110, 129, 118, 57, 112, 131, 105, 124, 119, 59, 60, 61, 103, 92, 94, 62, 90, 65, 66, 95, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 111, 130, 123});
    public static bool[] TokenBitset_6 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 109, 117, 128, 134, 107, 126, 13, 15, 17, 20, 22, 104, 96, 23, 25, 27, 108, 127, 97, 29, 31, 98, 113, 32, 33, 34, 38, 115, 99, 122, 133, 5, 43, 46, 47, 45, 48, 93, 114, 50, 89, 100, 121, 132, 106, 125, 120, 116, 52, 54, 110, 129, 118, 57, 112, 131, 105, 124, 119, 59, 60, 61, 103, 92, 94, 62, 90, 65, 66, 95, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 111, 130, 123});
    /// <summary>
    /// TokenBitset_3 plus 91 and 69.
    /// </summary>
    public static bool[] TokenBitset_7 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 17, 10, 20, 21, 25, 29, 101, 35, 38, 8, 5, 6, 45, 91, 50, 89, 106, 120, 52, 53, 54, 105, 119, 65, 67, 68, 69, 71, 11, 74, 102, 76, 78, 79, 80, 81, 83, 86, 27});
    /// <summary>
    /// Shares most members with TokenBitset_3 but drops 109, 101 and the other members of
    /// TokenBitset_40, and adds numbers such as 16, 24 and 64.
    /// </summary>
    public static bool[] TokenBitset_8 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 16, 17, 18, 10, 20, 21, 23, 24, 25, 26, 29, 28, 101, 35, 37, 38, 8, 40, 39, 41, 5, 42, 6, 45, 91, 49, 50, 89, 106, 120, 52, 53, 54, 105, 119, 64, 65, 95, 67, 68, 71, 11, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 86, 88, 27});
    /// <summary>
    /// Broader list that mixes members of TokenBitset_13 (12, 123) with most of TokenBitset_8.
    /// </summary>
    public static bool[] TokenBitset_9 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 109, 107, 14, 15, 16, 17, 18, 19, 10, 20, 21, 22, 23, 24, 25, 26, 27, 29, 28, 30, 31, 32, 101, 33, 34, 35, 36, 37, 38, 8, 40, 39, 41, 5, 42, 43, 6, 46, 47, 45, 91, 93, 49, 50, 89, 106, 120, 52, 53, 54, 57, 105, 119, 59, 60, 61, 92, 62, 64, 65, 66, 95, 67, 68, 70, 71, 11, 72, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 123});
    /// <summary>
    /// TokenBitset_8 plus 30 and 92.
    /// </summary>
    public static bool[] TokenBitset_10 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 16, 17, 18, 10, 20, 21, 23, 24, 25, 26, 29, 28, 30, 101, 35, 37, 38, 8, 40, 39, 41, 5, 42, 6, 45, 91, 49, 50, 89, 106, 120, 52, 53, 54, 105, 119, 92, 64, 65, 95, 67, 68, 71, 11, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 86, 88, 27});
    /// <summary>
    /// TokenBitset_10 plus 19 and 36; TokenBitset_12 then drops 19 again, so the two differ by that
    /// single number.
    /// </summary>
    public static bool[] TokenBitset_11 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 16, 17, 18, 19, 10, 20, 21, 23, 24, 25, 26, 29, 28, 30, 101, 35, 36, 37, 38, 8, 40, 39, 41, 5, 42, 6, 45, 91, 49, 50, 89, 106, 120, 52, 53, 54, 105, 119, 92, 64, 65, 95, 67, 68, 71, 11, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 86, 88, 27});
    /// <summary>
    /// This set holds the same members as TokenBitset_11 except one; keep the small differences
    /// between near-duplicate sets intact, since each field is referenced separately.
    /// </summary>
    public static bool[] TokenBitset_12 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 16, 17, 18, 10, 20, 21, 23, 24, 25, 26, 29, 28, 30, 101, 35, 36, 37, 38, 8, 40, 39, 41, 5, 42, 6, 45, 91, 49, 50, 89, 106, 120, 52, 53, 54, 105, 119, 92, 64, 65, 95, 67, 68, 71, 11, 73, 74, 75, 102, 76, 77, 78, 79, 80, 81, 82, 83, 84, 86, 88, 27});
    /// <summary>
    /// Base of a group: TokenBitset_14 adds 51, 92 and 95, TokenBitset_16 adds only 92,
    /// TokenBitset_17 removes 93, and TokenBitset_24 adds 51 and 92.
    /// </summary>
    public static bool[] TokenBitset_13 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 34, 38, 5, 43, 46, 47, 45, 93, 50, 52, 54, 57, 59, 60, 61, 62, 65, 66, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 123});
    public static bool[] TokenBitset_14 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 34, 38, 5, 43, 46, 47, 45, 93, 50, 51, 52, 54, 57, 59, 60, 61, 92, 62, 65, 66, 95, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 123});
    /// <summary>
    /// TokenBitset_19 is this list with 102 added.
    /// </summary>
    public static bool[] TokenBitset_15 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 38, 5, 43, 46, 45, 50, 54, 65, 67, 71, 72, 79, 80, 83, 86});
    public static bool[] TokenBitset_16 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 34, 38, 5, 43, 46, 47, 45, 93, 50, 52, 54, 57, 59, 60, 61, 92, 62, 65, 66, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 123});
    public static bool[] TokenBitset_17 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 34, 38, 5, 43, 46, 47, 45, 50, 52, 54, 57, 59, 60, 61, 62, 65, 66, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 123});
    /// <summary>
    /// Together with TokenBitset_38 this list makes up exactly TokenBitset_39; that table plus 93
    /// is TokenBitset_30.
    /// </summary>
    public static bool[] TokenBitset_18 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 34, 47, 52, 57, 59, 60, 61, 62, 66, 70, 82, 85, 87, 123});
    public static bool[] TokenBitset_19 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 38, 5, 43, 46, 45, 50, 54, 65, 67, 71, 72, 102, 79, 80, 83, 86});
    /// <summary>
    /// TokenBitset_30 plus 51; adding 92 gives TokenBitset_31.
    /// </summary>
    public static bool[] TokenBitset_20 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 93, 51, 52, 57, 59, 60, 61, 62, 66, 70, 72, 82, 85, 87, 123});
    /// <summary>
    /// Start of a shrinking chain: TokenBitset_22 removes 23 from this list and TokenBitset_23 then
    /// also removes 5.
    /// </summary>
    public static bool[] TokenBitset_21 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 23, 25, 29, 38, 5, 45, 50, 54, 65, 67, 71, 79, 80, 83, 86});
    public static bool[] TokenBitset_22 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 25, 29, 38, 5, 45, 50, 54, 65, 67, 71, 79, 80, 83, 86});
    /// <summary>
    /// Contains every member of TokenBitset_33, which in turn contains every member of
    /// TokenBitset_32.
    /// </summary>
    public static bool[] TokenBitset_23 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 25, 29, 38, 45, 50, 54, 65, 67, 71, 79, 80, 83, 86});
    public static bool[] TokenBitset_24 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 15, 17, 20, 22, 23, 25, 27, 29, 31, 32, 33, 34, 38, 5, 43, 46, 47, 45, 93, 50, 51, 52, 54, 57, 59, 60, 61, 92, 62, 65, 66, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 123});
    /// <summary>
    /// Every member here also appears in TokenBitset_36.
    /// </summary>
    public static bool[] TokenBitset_25 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{16, 24, 41, 64, 75});
    /// <summary>
    /// Equals TokenBitset_6 with 134, 97, 89, 120 and 119 removed; every member of TokenBitset_27
    /// is inside it.
    /// </summary>
    public static bool[] TokenBitset_26 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 109, 117, 128, 107, 126, 13, 15, 17, 20, 22, 104, 96, 23, 25, 27, 108, 127, 29, 31, 98, 113, 32, 33, 34, 38, 115, 99, 122, 133, 5, 43, 46, 47, 45, 48, 93, 114, 50, 100, 121, 132, 106, 125, 116, 52, 54, 110, 129, 118, 57, 112, 131, 105, 124, 59, 60, 61, 103, 92, 94, 62, 90, 65, 66, 95, 67, 70, 71, 72, 102, 79, 80, 82, 83, 85, 86, 87, 111, 130, 123});
    /// <summary>
    /// The element order inside each list does not matter; only membership counts, and a repeated
    /// number would simply set the same entry twice.
    /// </summary>
    public static bool[] TokenBitset_27 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{98, 128, 133, 127, 125, 124, 132, 131, 129, 130, 126});
    /// <summary>
    /// TokenBitset_22 plus 93, 56, 58 and 63.
    /// </summary>
    public static bool[] TokenBitset_28 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{15, 17, 20, 25, 29, 38, 5, 45, 93, 50, 54, 56, 58, 63, 65, 67, 71, 79, 80, 83, 86});
    /// <summary>
    /// TokenBitset_31 plus 95.
    /// </summary>
    public static bool[] TokenBitset_29 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 93, 51, 52, 57, 59, 60, 61, 92, 62, 66, 95, 70, 72, 82, 85, 87, 123});
    /// <summary>
    /// TokenBitset_39 plus 93.
    /// </summary>
    public static bool[] TokenBitset_30 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 93, 52, 57, 59, 60, 61, 62, 66, 70, 72, 82, 85, 87, 123});
    /// <summary>
    /// TokenBitset_20 plus 92; TokenBitset_29 adds 95 to this and TokenBitset_41 adds 84.
    /// </summary>
    public static bool[] TokenBitset_31 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 93, 51, 52, 57, 59, 60, 61, 92, 62, 66, 70, 72, 82, 85, 87, 123});
    public static bool[] TokenBitset_32 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{17, 20, 45, 50, 65, 67, 79, 80, 83});
    /// <summary>
    /// TokenBitset_32 plus 25, 29 and 38.
    /// </summary>
    public static bool[] TokenBitset_33 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{17, 20, 25, 29, 38, 45, 50, 65, 67, 79, 80, 83});
    /// <summary>
    /// Seven members, all of them also in TokenBitset_35.
    /// </summary>
    public static bool[] TokenBitset_34 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{10, 35, 8, 6, 53, 11, 76});
    /// <summary>
    /// Together with TokenBitset_40, plus 109 and 107, this list yields exactly TokenBitset_3, so a
    /// change here that should also hold there must be made in both.
    /// </summary>
    public static bool[] TokenBitset_35 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{14, 15, 17, 10, 20, 21, 25, 29, 35, 38, 8, 5, 6, 45, 50, 89, 52, 53, 54, 65, 67, 68, 71, 11, 74, 76, 78, 79, 80, 81, 83, 86, 27});
    public static bool[] TokenBitset_36 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{16, 21, 24, 28, 37, 40, 39, 41, 42, 91, 49, 64, 95, 73, 75, 77, 81, 82, 84, 88});
    /// <summary>
    /// TokenBitset_3 plus 18, 23 and 26.
    /// </summary>
    public static bool[] TokenBitset_37 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{109, 107, 14, 15, 17, 18, 10, 20, 21, 23, 25, 26, 29, 101, 35, 38, 8, 5, 6, 45, 50, 89, 106, 120, 52, 53, 54, 105, 119, 65, 67, 68, 71, 11, 74, 102, 76, 78, 79, 80, 81, 83, 86, 27});
    /// <summary>
    /// Five members; adding TokenBitset_18 to them yields TokenBitset_39.
    /// </summary>
    public static bool[] TokenBitset_38 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{22, 27, 31, 46, 72});
    public static bool[] TokenBitset_39 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 52, 57, 59, 60, 61, 62, 66, 70, 72, 82, 85, 87, 123});
    /// <summary>
    /// The six members that TokenBitset_3 has beyond TokenBitset_35 besides 109 and 107.
    /// </summary>
    public static bool[] TokenBitset_40 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{101, 106, 120, 105, 119, 102});
    /// <summary>
    /// The last table in the class: TokenBitset_31 plus 84. Each table is its own field, so adding
    /// a new one does not affect any existing field.
    /// </summary>
    public static bool[] TokenBitset_41 = BitArrayUtil.BoolArrayFromSet((short) 161, new short[]{12, 22, 27, 31, 34, 46, 47, 93, 51, 52, 57, 59, 60, 61, 92, 62, 66, 70, 72, 82, 84, 85, 87, 123});
  }
}
