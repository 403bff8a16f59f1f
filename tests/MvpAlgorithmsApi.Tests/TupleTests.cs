/*
 * Exercises MvpTupleTool: tuples are built from arrays, constants and sequences, then transformed
 * by element-wise math, statistics, sorting, selection, comparisons, bitwise operations, type
 * conversion and formatting. They are also written to and read back from files, and each refusal
 * code is checked. The Ints, Doubles and Strings helpers assert MVP_OK on creation, and results
 * are read back through the typed getters. A getter returns an empty array when the tuple holds
 * another type, as shown after a float build. Most calls reuse one result tuple passed by ref.
 */
using System;
using System.IO;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Tuple;
using MvpAlgorithmsApi.Tuple.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class TupleTests
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own tool.
        /// </summary>
        private readonly MvpTupleTool tool = new MvpTupleTool();

        private MvpTuple Ints(params int[] v)
        {
            var t = new MvpTuple();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpTupleGenFromArrayS32(v.Length, v, ref t));
            return t;
        }

        private MvpTuple Doubles(params double[] v)
        {
            var t = new MvpTuple();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpTupleGenFromArrayF64(v.Length, v, ref t));
            return t;
        }

        private MvpTuple Strings(params string[] v)
        {
            var t = new MvpTuple();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpTupleGenFromArrayString(v.Length, v, ref t));
            return t;
        }

        [Fact]
        public void BuildTuplesAndReadThemBack()
        {
            var t = new MvpTuple();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCreateEmptyTuple(ref t));
            Assert.Empty(t.GetMvpTupleIntValue());
            // Each gen call replaces both the content and the element type of t, and the getter
            // used next must match that type.
            tool.mvpTupleGenConstS32(3, 7, ref t);
            Assert.Equal(new[] { 7, 7, 7 }, t.GetMvpTupleIntValue());
            tool.mvpTupleGenConstF32(2, 1.5f, ref t);
            Assert.Equal(new[] { 1.5f, 1.5f }, t.GetMvpTupleFloatValue());
            tool.mvpTupleGenConstF64(1, -2.5, ref t);
            Assert.Equal(new[] { -2.5 }, t.GetMvpTupleDoubleValue());
            tool.mvpTupleGenConstString(2, "ok", ref t);
            Assert.Equal(new[] { "ok", "ok" }, t.GetMvpTupleStringValue());
            // Sequences stop before passing the end: 0 to 1 by 0.25 gives 0, 0.25, 0.5, 0.75, and
            // 1 down to 0 by -0.5 gives 1, 0.5.
            tool.mvpTupleGenSequenceF64(0, 1, 0.25, ref t);
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75 }, t.GetMvpTupleDoubleValue());
            tool.mvpTupleGenSequenceF32(1, 0, -0.5f, ref t);
            Assert.Equal(new[] { 1f, 0.5f }, t.GetMvpTupleFloatValue());
            // 2 to 9 by 3 gives 2, 5, 8, since 11 would pass 9.
            tool.mvpTupleGenSequenceS32(2, 9, 3, ref t);
            Assert.Equal(new[] { 2, 5, 8 }, t.GetMvpTupleIntValue());
            // Equal start and end give an empty tuple; length starts at -1 so the 0 proves it was
            // overwritten.
            tool.mvpTupleGenSequenceS32(1, 1, 1, ref t);
            int length = -1;
            tool.mvpTupleLength(t, ref length);
            Assert.Equal(0, length);

            Assert.Equal(new[] { 1.5, 2 }, Doubles(1.5, 2).GetMvpTupleDoubleValue());
            var f = new MvpTuple();
            // The count 2 wins over the 3-element array, so only 3 and 4 are taken.
            tool.mvpTupleGenFromArrayF32(2, new[] { 3f, 4f, 5f }, ref f);
            Assert.Equal(new[] { 3f, 4f }, f.GetMvpTupleFloatValue());
            Assert.Empty(f.GetMvpTupleIntValue());
            t = Strings("a", "bc");
            tool.mvpTupleLength(t, ref length);
            Assert.Equal(2, length);
            Assert.Equal(new[] { "a", "bc" }, t.GetMvpTupleStringValue());
            // Zero-length arrays give empty tuples for each type.
            Assert.Empty(Strings().GetMvpTupleStringValue());
            Assert.Empty(Ints().GetMvpTupleIntValue());
            Assert.Empty(Doubles().GetMvpTupleDoubleValue());
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReleaseTuple(t));
        }

        [Fact]
        public void ElementWiseMath()
        {
            var r = new MvpTuple();
            tool.mvpTupleAbs(Ints(-3, 4), ref r);
            Assert.Equal(new[] { 3, 4 }, r.GetMvpTupleIntValue());
            // A one-element tuple is paired with every element of the other: 10 is added to both 1
            // and 2, giving 11, 12.
            tool.mvpTupleAdd(Ints(1, 2), Ints(10), ref r);
            Assert.Equal(new[] { 11, 12 }, r.GetMvpTupleIntValue());
            // Mixing int and double gives a double result: 1 + 0.5 = 1.5.
            tool.mvpTupleAdd(Ints(1), Doubles(0.5), ref r);
            Assert.Equal(new[] { 1.5 }, r.GetMvpTupleDoubleValue());
            tool.mvpTupleSub(Ints(5, 0), Ints(2, 3), ref r);
            Assert.Equal(new[] { 3, -3 }, r.GetMvpTupleIntValue());
            tool.mvpTupleMult(Ints(2, 3), Ints(4, 5), ref r);
            Assert.Equal(new[] { 8, 15 }, r.GetMvpTupleIntValue());
            // Sin, cos, log, sqrt, deg and rad are read as doubles even for int input, and
            // compared to 9 decimals.
            tool.mvpTupleSin(Doubles(Math.PI / 2), ref r);
            Assert.Equal(1, r.GetMvpTupleDoubleValue()[0], 9);
            tool.mvpTupleCos(Ints(0), ref r);
            Assert.Equal(1, r.GetMvpTupleDoubleValue()[0], 9);
            tool.mvpTupleLog(Doubles(Math.E), ref r);
            Assert.Equal(1, r.GetMvpTupleDoubleValue()[0], 9);
            tool.mvpTupleSqrt(Ints(16), ref r);
            Assert.Equal(4, r.GetMvpTupleDoubleValue()[0], 9);
            tool.mvpTupleDeg(Doubles(Math.PI), ref r);
            Assert.Equal(180, r.GetMvpTupleDoubleValue()[0], 9);
            tool.mvpTupleRad(Ints(90), ref r);
            Assert.Equal(Math.PI / 2, r.GetMvpTupleDoubleValue()[0], 9);
        }

        [Fact]
        public void Statistics()
        {
            var t = Ints(3, 9, 1, 5);
            var r = new MvpTuple();
            tool.mvpTupleMax(t, ref r);
            Assert.Equal(new[] { 9 }, r.GetMvpTupleIntValue());
            tool.mvpTupleMin(t, ref r);
            Assert.Equal(new[] { 1 }, r.GetMvpTupleIntValue());
            // The mean of 3, 9, 1, 5 is 18 / 4 = 4.5, returned as a double while max, min and sum
            // stay ints.
            tool.mvpTupleMean(t, ref r);
            Assert.Equal(new[] { 4.5 }, r.GetMvpTupleDoubleValue());
            // With an odd count the median is the middle sorted value: 1, 3, 9 gives 3.
            tool.mvpTupleMedian(Ints(3, 9, 1), ref r);
            Assert.Equal(new[] { 3 }, r.GetMvpTupleIntValue());
            tool.mvpTupleSum(t, ref r);
            Assert.Equal(new[] { 18 }, r.GetMvpTupleIntValue());
            // the sum is widened, so two int.MaxValue do not overflow
            tool.mvpTupleSum(Ints(int.MaxValue, int.MaxValue), ref r);
            // 2 * 2147483647 = 4294967294 is out of int range, so the result is read as a double.
            Assert.Equal(new[] { 2.0 * int.MaxValue }, r.GetMvpTupleDoubleValue());
        }

        [Fact]
        public void SortFindSelectAndEdit()
        {
            // The duplicate 10s at indices 1 and 3 exercise ties in sorting and multiple matches
            // in find.
            var t = Ints(30, 10, 20, 10);
            var r = new MvpTuple();
            tool.mvpTupleSort(t, ref r);
            Assert.Equal(new[] { 10, 10, 20, 30 }, r.GetMvpTupleIntValue());
            // The indices that would sort t; tied 10s keep their original order, 1 then 3.
            tool.mvpTupleSortIndex(t, ref r);
            Assert.Equal(new[] { 1, 3, 2, 0 }, r.GetMvpTupleIntValue());
            // Find returns every index holding 10.
            tool.mvpTupleFind(t, Ints(10), ref r);
            Assert.Equal(new[] { 1, 3 }, r.GetMvpTupleIntValue());
            // Select reads by index and allows repeats: 2, 0, 2 gives 20, 30, 20.
            tool.mvpTupleSelect(t, Ints(2, 0, 2), ref r);
            Assert.Equal(new[] { 20, 30, 20 }, r.GetMvpTupleIntValue());
            // A 0/1 mask of the same length keeps indices 0 and 2.
            tool.mvpTupleSelectMask(t, Ints(1, 0, 1, 0), ref r);
            Assert.Equal(new[] { 30, 20 }, r.GetMvpTupleIntValue());
            // The range 1, 2 includes both ends, giving elements 1 and 2.
            tool.mvpTupleSelectRange(t, 1, 2, ref r);
            Assert.Equal(new[] { 10, 20 }, r.GetMvpTupleIntValue());
            // Rank 2 picks index 2 of the sorted 10, 10, 20, 30, which is 20.
            tool.mvpTupleSelectRank(t, 2, ref r);
            Assert.Equal(new[] { 20 }, r.GetMvpTupleIntValue());
            tool.mvpTupleRemove(t, Ints(0, 3), ref r);
            Assert.Equal(new[] { 10, 20 }, r.GetMvpTupleIntValue());
            // The single value 99 is written at each listed index.
            tool.mvpTupleReplace(t, Ints(1, 3), Ints(99), ref r);
            Assert.Equal(new[] { 30, 99, 20, 99 }, r.GetMvpTupleIntValue());
            // Concatenating an int with a double gives a double tuple 1, 2.5.
            tool.mvpTupleConcat(Ints(1), Doubles(2.5), ref r);
            Assert.Equal(new[] { 1, 2.5 }, r.GetMvpTupleDoubleValue());

            var s = Strings("pear", "apple");
            tool.mvpTupleSort(s, ref r);
            Assert.Equal(new[] { "apple", "pear" }, r.GetMvpTupleStringValue());
            string str = null;
            // Index 1 refers to s in its own order, so "apple" is read from s, not from the sorted
            // result.
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpTupleSelectString(s, 1, ref str));
            Assert.Equal("apple", str);
        }

        [Fact]
        public void ComparisonsAndBitwise()
        {
            var r = new MvpTuple();
            // Comparisons yield 1/0 int tuples: 2 > 2 gives 0 while 2 >= 2 gives 1.
            tool.mvpTupleGreaterElem(Ints(3, 1, 2), Ints(2, 2, 2), ref r);
            Assert.Equal(new[] { 1, 0, 0 }, r.GetMvpTupleIntValue());
            tool.mvpTupleGreaterEqualElem(Ints(3, 1, 2), Ints(2, 2, 2), ref r);
            Assert.Equal(new[] { 1, 0, 1 }, r.GetMvpTupleIntValue());
            // The single int 2 is paired with each double: 3, 1, 2 < 2 gives 0, 1, 0.
            tool.mvpTupleLessElem(Doubles(3, 1, 2), Ints(2), ref r);
            Assert.Equal(new[] { 0, 1, 0 }, r.GetMvpTupleIntValue());
            // Strings compare lexically: "a" <= "b" and "c" <= "c".
            tool.mvpTupleLessEqualElem(Strings("a", "c"), Strings("b", "c"), ref r);
            Assert.Equal(new[] { 1, 1 }, r.GetMvpTupleIntValue());
            // 6 is binary 110 and 3 is 011: AND gives 010 = 2, OR gives 111 = 7, XOR gives 101 =
            // 5.
            tool.mvpTupleAnd(Ints(6), Ints(3), ref r);
            Assert.Equal(new[] { 2 }, r.GetMvpTupleIntValue());
            tool.mvpTupleOr(Ints(6), Ints(3), ref r);
            Assert.Equal(new[] { 7 }, r.GetMvpTupleIntValue());
            tool.mvpTupleXor(Ints(6), Ints(3), ref r);
            Assert.Equal(new[] { 5 }, r.GetMvpTupleIntValue());
            // Not is the bitwise complement: ~0 = -1, ~5 = -6.
            tool.mvpTupleNot(Ints(0, 5), ref r);
            Assert.Equal(new[] { -1, -6 }, r.GetMvpTupleIntValue());
        }

        [Fact]
        public void ConvertTypesAndFormatStrings()
        {
            var r = new MvpTuple();
            tool.mvpTupleDouble(Ints(1, 2), ref r);
            Assert.Equal(new[] { 1.0, 2.0 }, r.GetMvpTupleDoubleValue());
            tool.mvpTupleFloat(Doubles(0.5), ref r);
            Assert.Equal(new[] { 0.5f }, r.GetMvpTupleFloatValue());
            // Formats are printf style; an int formatted with %.2f comes out as 1.00.
            tool.mvpTupleString(Ints(1, 22), "%.2f", ref r);
            Assert.Equal(new[] { "1.00", "22.00" }, r.GetMvpTupleStringValue());
            // A double under %03d comes out truncated and zero-padded: 7.9 gives "at 007".
            tool.mvpTupleString(Doubles(7.9), "at %03d", ref r);
            Assert.Equal(new[] { "at 007" }, r.GetMvpTupleStringValue());
            tool.mvpTupleString(Strings("x"), "[%s]", ref r);
            Assert.Equal(new[] { "[x]" }, r.GetMvpTupleStringValue());
        }

        [Fact]
        public void WriteThenReadRoundTrips()
        {
            // A fresh Guid names the file per run, and finally deletes it even when an assertion
            // fails.
            string file = Path.Combine(Path.GetTempPath(), "tupletests_" + Guid.NewGuid() + ".tup");
            try
            {
                var r = new MvpTuple();
                // The second write overwrites the same file, and each read must restore both
                // values and element type.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpWriteTuple(Doubles(1.25, -3), file));
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReadTuple(file, ref r));
                Assert.Equal(new[] { 1.25, -3 }, r.GetMvpTupleDoubleValue());
                // The empty middle string must survive the round trip as its own element.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpWriteTuple(Strings("ab", "", "cde"), file));
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReadTuple(file, ref r));
                Assert.Equal(new[] { "ab", "", "cde" }, r.GetMvpTupleStringValue());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingFileIsRefused()
        {
            var r = new MvpTuple();
            // A missing path is refused with MVP_TUPLE_ERR_OPERATION_FAILURE, a different code
            // from the image reader's MVP_SYS_EIO.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_OPERATION_FAILURE, tool.mvpReadTuple("/nonexistent/none.tup", ref r));
        }

        [Fact]
        public void BadLengthsAreRefused()
        {
            var r = new MvpTuple();
            // Neither operand has one element, so lengths 2 and 3 cannot be paired.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH, tool.mvpTupleAdd(Ints(1, 2), Ints(1, 2, 3), ref r));
            // Negative counts are refused with the same length code.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH, tool.mvpTupleGenFromArrayS32(-1, new[] { 1 }, ref r));
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH, tool.mvpTupleGenConstF64(-2, 1, ref r));
            // The mask must match the tuple's length.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH, tool.mvpTupleSelectMask(Ints(1, 2), Ints(1), ref r));
        }

        [Fact]
        public void BadTypesIndicesAndRangesAreRefused()
        {
            var r = new MvpTuple();
            // Sqrt of a string tuple and AND with a double operand are both refused as wrong
            // types.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_PARAMTYPE, tool.mvpTupleSqrt(Strings("4"), ref r));
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_PARAMTYPE, tool.mvpTupleAnd(Doubles(1), Ints(1), ref r));
            // Mask values must be 0 or 1, so a 2 gives MVP_TUPLE_ERR_BOOLEAN.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_BOOLEAN, tool.mvpTupleSelectMask(Ints(1, 2), Ints(1, 2), ref r));
            // Index 2 on a 2-element tuple is past the end.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_INDEX, tool.mvpTupleSelect(Ints(1, 2), Ints(2), ref r));
            // The range 1 to 2 on two elements reaches index 2, past the end.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_INDEX, tool.mvpTupleSelectRange(Ints(1, 2), 1, 2, ref r));
            // A zero step never reaches 5, so the sequence is refused.
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_INVALID_RANGE, tool.mvpTupleGenSequenceS32(0, 5, 0, ref r));
            // str starts as "kept" to show that a refused select leaves the caller's value
            // untouched.
            string str = "kept";
            Assert.Equal(ErrorInfoEnum.MVP_TUPLE_ERR_INDEX, tool.mvpTupleSelectString(Strings("a"), 1, ref str));
            Assert.Equal("kept", str);
        }
    }
}
