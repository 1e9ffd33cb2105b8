/*
 * Finds the number tuples that a formula accepts and returns them through a callback from a
 * background worker. Candidates come either from a supplied list or from a chain of enumeration
 * units whose type follows the current lottery's arrangement. Each candidate is written into the
 * formula variables, tested and then reset. Matches are capped at 100,000, and a flag tells the
 * callback whether the cap was reached. With a secondary model, CptPinJie then filters the list
 * once per rule, keeping entries whose count of pair, triple or quad hits against that rule's
 * patterns is allowed. The repeat-permutation path can finally merge results into distinct sorted
 * combinations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.DataEngine;
using taltanor.Models;

namespace taltanor.CP.core
{
    /// <summary>
    ///     组选数据引擎基类
    /// </summary>
    public class GroupDataEngineBase
    {    public void ExecGroup(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning, SecondaryModel secondaryModel, Action<List<List<byte>>, bool,SecondaryModel> callBack, List<List<byte>> basicData)
        {
            // A null basicData means no candidate list was supplied, so the full number space is
            // enumerated according to the current lottery's arrangement.
            if (basicData == null)
            {
                // The enumerating overload also starts its own worker and returns at once, so both
                // overloads are asynchronous and report only through callBack.
                ExecGroup(function, variables, playType, isRunning, secondaryModel, callBack);
                return;
            }
            // The worker is local and has no RunWorkerCompleted handler. BackgroundWorker catches
            // an exception thrown in DoWork and hands it to that event, so a failing run ends
            // without invoking callBack and nothing here reports the exception.
            BackgroundWorker newCurrentBallInfoThread = new BackgroundWorker();
            newCurrentBallInfoThread.DoWork += (s, ex) =>
            {
                // The lock on this serializes overlapping runs on the same engine. Each run writes
                // into the shared variables and evaluates the shared function, so two runs at once
                // would mix their values.
                lock (this)
                {
                    bool overCount = false;
                    // A fresh list is built for each run, so the callback receives a list that no
                    // later run writes to.
                    List<List<Byte>> groupNumbers = new List<List<Byte>>();
                    // sNumbers maps the j-th number of a candidate to its variable slot. Example:
                    // with NumberIndexs 2,3,4, the candidate 7,1,5 sets variables[2] to 7,
                    // variables[3] to 1 and variables[4] to 5.
                    var sNumbers = playType.NumberIndexs;

                    // Candidates are tested in basicData's order, and basicData itself is only
                    // read. Results keep that order until a secondary filter re-sorts them.
                    foreach (var numbers in basicData)
                    {
                        // When the user stops the run, it exits without calling the callback.
                        if (!isRunning.Data)
                            return;
                        for (var j = 0; j < numbers.Count; j++)
                        {
                            // This copies the candidate into the formula's variables, using the
                            // play type's index for each position. The candidate must have no more
                            // numbers than NumberIndexs.
                            variables[sNumbers[j]].Data.Value = numbers[j];
                        }

                        // A GetData result of 1 accepts the candidate, and any other value rejects
                        // it.
                        if (function.GetData() == 1)
                        {
                            // The cap is 100,000 results. The first match beyond it stops the
                            // scan, and overCount tells the callback the list was cut short.
                            if (groupNumbers.Count >= 100000)
                            {
                                function.ResetData();
                                overCount = true;
                                break;
                            }
                            // ToList stores a copy, so a stored result does not share its list
                            // with the caller's basicData entry.
                            groupNumbers.Add(numbers.ToList());
                        }
                        // The function keeps its result until it is reset, so it must be reset
                        // after every candidate, including on the break path above.
                        function.ResetData();
                    }
                    // Filtering runs after the cap check, so the 100,000 limit counts matches
                    // before filtering, and the callback may receive fewer entries than that even
                    // when overCount is true.
                    if (secondaryModel != null)
                    {
                        // Each secondary rule filters the output of the previous one, so a result
                        // must pass all of them in order.
                        for (int i = 0; i < secondaryModel.cptCount; i++)
                        {
                            groupNumbers = CptPinJie(groupNumbers, secondaryModel, i);
                        }
                    }

                    // The callback runs on the worker thread while the lock is still held. Work on
                    // the WPF UI from inside it must be marshalled to the UI thread, and a new run
                    // on this engine waits until the callback returns.
                    callBack.Invoke(groupNumbers, overCount, secondaryModel);
                }
            };
            // RunWorkerAsync returns immediately, so this method ends before any candidate is
            // tested.
            newCurrentBallInfoThread.RunWorkerAsync();
        }

        /// <summary>
        /// This is a deep copy through DataContractSerializer. It returns null for null input, or
        /// when the copy is not a List&lt;T&gt;.
        /// </summary>
        public List<T> Clone<T>(Object List)
        {
            if (List == null)
            {
                return null;
            }

            using (Stream objectStream = new MemoryStream())
            {

                // The serializer is built for the argument's runtime type, so that type and its
                // elements must be serializable by DataContractSerializer, or WriteObject throws.
                var formatter = new DataContractSerializer(List.GetType());

                formatter.WriteObject(objectStream, List);

                // The stream is rewound so that ReadObject starts at the beginning of what
                // WriteObject just wrote.
                objectStream.Seek(0, SeekOrigin.Begin);

                return formatter.ReadObject(objectStream) as List<T>;

            }
        }

        /// <summary>
        /// Applies rule number index of secondaryModel to param and returns the entries it keeps,
        /// sorted by value. For each entry it finds the patterns in arrlist[index] that equal a
        /// splitNum-sized sub-tuple of the entry taken in position order. It counts those hits and
        /// keeps the entry if winnersNum allows the count. param is only read. The kept entries are
        /// the same list objects as in param, not copies.
        /// </summary>
        private List<List<Byte>> CptPinJie(List<List<Byte>> param, SecondaryModel secondaryModel, int index)
        {
            // With no secondary rule, the input list is returned as it is, not copied.
            if (secondaryModel == null || secondaryModel.cptCount == 0)
            {
                return param;
            }
            // The four per-rule lists are read at the same index, so arrlist, winnersNum, splitNum
            // and zuhao must each have more than index elements.
            var arr = secondaryModel.arrlist[index];
            // winnersNum holds the accepted hit counts, and 0 stands for an entry with no hit at
            // all.
            var winnersNum = secondaryModel.winnersNum[index];
            // splitNum is the size of the sub-tuples compared: 2, 3 or 4. For any other value no
            // branch below runs, res stays empty and the method returns an empty list.
            var splitNum = secondaryModel.splitNum[index];
            var zuhao = secondaryModel.zuhao[index];
            var newArr = new List<List<Byte>>();
            // The patterns are deep-copied through a serialization round trip, so the in-place
            // sorting below never changes the caller's arrlist.
            newArr = Clone<List<byte>>(arr);
            // For 组选 the patterns are sorted once here, before the parallel matching reads them.
            if (zuhao)
            {
                newArr.ForEach(t => t.Sort());
            }
            // The bag collects kept entries from the parallel loop without an explicit lock. Its
            // order is arbitrary until the final sort.
            var res = new System.Collections.Concurrent.ConcurrentBag<List<byte>>();
            if (splitNum == 2)
            {
                // Each entry is judged on its own, so entries can be processed in parallel with
                // nothing shared but newArr, which is only read, and the bag.
                Parallel.ForEach(param, def =>
                {
                    var thatRes = new List<List<byte>>();
                    var defc = new List<byte>();
                    if (zuhao)//需要组选，即原数据乱序
                    {
                        // The entry is copied before sorting so that param stays unchanged. defc
                        // is sorted like the patterns so that equal values line up position by
                        // position. Example: entry 5,1,3 becomes 1,3,5, and pattern 3,1 becomes
                        // 1,3, which matches positions 0 and 1.
                        var newArr1 = new byte[def.Count];
                        def.CopyTo(newArr1, 0);
                        defc = newArr1.ToList();
                        defc.Sort();
                    }
                    else
                    {
                        // Without zuhao, defc is the entry itself. It is only read, so no copy is
                        // needed.
                        defc = def;
                    }
                    // Only t[0] and t[1] are read, so each pattern needs at least two values, and
                    // any further values play no part in the pair test.
                    if (def.Count == 5)
                    {
                        // Each clause tests one of the ten ordered pairs (i<j) taken from the five
                        // numbers against the pattern's first two values. A pattern is kept if any
                        // pair equals it. With zuhao set, both sides are sorted first, so the
                        // order of the numbers in the draw does not matter.
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1]) || !(defc[0] != t[0] || defc[2] != t[1]) || !(defc[0] != t[0] || defc[3] != t[1]) || !(defc[0] != t[0] || defc[4] != t[1]) || !(defc[1] != t[0] || defc[2] != t[1]) || !(defc[1] != t[0] || defc[3] != t[1]) || !(defc[1] != t[0] || defc[4] != t[1]) || !(defc[2] != t[0] || defc[3] != t[1]) || !(defc[2] != t[0] || defc[4] != t[1]) || !(defc[3] != t[0] || defc[4] != t[1])).ToList();
                    }
                    // A four-number entry has six position pairs to test.
                    if (def.Count == 4)
                    {
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1]) || !(defc[0] != t[0] || defc[2] != t[1]) || !(defc[0] != t[0] || defc[3] != t[1]) || !(defc[1] != t[0] || defc[2] != t[1]) || !(defc[1] != t[0] || defc[3] != t[1]) || !(defc[2] != t[0] || defc[3] != t[1])).ToList();
                    }
                    // A three-number entry has three position pairs to test.
                    if (def.Count == 3)
                    {
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1]) || !(defc[0] != t[0] || defc[2] != t[1]) || !(defc[1] != t[0] || defc[2] != t[1])).ToList();
                    }
                    // An entry whose length is not 3, 4 or 5 leaves thatRes empty and falls to the
                    // else branch, where only 0 in winnersNum keeps it.
                    if (thatRes.Count > 0)
                    {
                        var count = 0;
                        // count is the number of position pairs of defc that equal a kept pattern,
                        // summed over all kept patterns. Example: defc = 1,1,2 and pattern 1,2
                        // matches pairs (0,2) and (1,2), giving count 2. The increments run in
                        // parallel, so they must stay Interlocked.
                        Parallel.ForEach(thatRes, z =>
                        {
                            // The first three checks apply to every length, and the guarded blocks
                            // below add the pairs that use positions 3 and 4. A pattern that
                            // appears twice in arrlist is kept twice by the Where, so it adds its
                            // hits twice.
                            if (defc[0] == z[0] && defc[1] == z[1])
                            {
                                Interlocked.Increment(ref count);
                            }
                            if (defc[0] == z[0] && defc[2] == z[1])
                            {
                                Interlocked.Increment(ref count);
                            }
                            if (defc[1] == z[0] && defc[2] == z[1])
                            {
                                Interlocked.Increment(ref count);
                            }
                            if (defc.Count > 3)
                            {
                                if (defc[0] == z[0] && defc[3] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[3] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[2] == z[0] && defc[3] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                            }
                            if (defc.Count > 4)
                            {
                                if (defc[0] == z[0] && defc[4] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[4] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[2] == z[0] && defc[4] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[3] == z[0] && defc[4] == z[1])
                                {
                                    Interlocked.Increment(ref count);
                                }
                            }
                        });
                        // When winnersNum holds every value from 1 to 10, the ten possible pair
                        // hits of a five-number entry are all accepted, so any count above zero
                        // keeps the entry. Otherwise the else chain keeps the entry only if its
                        // exact count is in winnersNum.
                        if (def.Count == 5 && winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && winnersNum.Contains(4) && winnersNum.Contains(5) && winnersNum.Contains(6) && winnersNum.Contains(7) && winnersNum.Contains(8) && winnersNum.Contains(9) && winnersNum.Contains(10) && count > 0)
                        {
                            res.Add(def);
                        }
                        else if (def.Count == 4 && winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && winnersNum.Contains(4) && winnersNum.Contains(5) && winnersNum.Contains(6) && count > 0)
                        {
                            // This is the four-number form of the shortcut, which needs 1 to 6 for
                            // the six pairs. The next branch needs 1 to 3 for a three-number
                            // entry's three pairs.
                            res.Add(def);
                        }
                        else if (def.Count == 3 && winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && count > 0)
                        {
                            res.Add(def);
                        }
                        else
                        {
                            // The chain stops at the first value in winnersNum that equals count.
                            // Counts above 10 are never accepted.
                            if (winnersNum.Contains(1) && count == 1)
                            {
                                // Example: with winnersNum {2}, an entry with count 2 is added.
                                // With count 3 no branch matches, and the entry is dropped.
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(2) && count == 2)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(3) && count == 3)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(4) && count == 4)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(5) && count == 5)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(6) && count == 6)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(7) && count == 7)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(8) && count == 8)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(9) && count == 9)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(10) && count == 10)
                            {
                                res.Add(def);
                            }
                        }
                    }
                    else
                    {
                        // An entry that matches no pattern is kept only when 0 is in winnersNum,
                        // so 0 means "no hits allowed".
                        if (winnersNum.Contains(0))
                        {
                            // res receives def rather than defc, so with zuhao set a kept entry
                            // keeps its original order.
                            res.Add(def);
                        }
                    }
                });
            }
            else if (splitNum == 3)
            {
                // This is the same matching scheme with triples.
                Parallel.ForEach(param, def =>
                {
                    // The triple branch prepares defc the same way as the pair branch, so it keeps
                    // the same rules for copying and sorting.
                    var thatRes = new List<List<byte>>();
                    var defc = new List<byte>();
                    if (zuhao)//需要组选，即原数据乱序
                    {
                        var newArr1 = new byte[def.Count];
                        def.CopyTo(newArr1, 0);
                        defc = newArr1.ToList();
                        defc.Sort();
                    }
                    else
                    {
                        defc = def;
                    }
                    // Only t[0] to t[2] are read, so each pattern needs at least three values. A
                    // five-number entry has ten triples.
                    if (def.Count == 5)
                    {
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2]) || !(defc[0] != t[0] || defc[1] != t[1] || defc[3] != t[2]) || !(defc[0] != t[0] || defc[1] != t[1] || defc[4] != t[2]) || !(defc[0] != t[0] || defc[2] != t[1] || defc[3] != t[2]) || !(defc[0] != t[0] || defc[2] != t[1] || defc[4] != t[2]) || !(defc[0] != t[0] || defc[3] != t[1] || defc[4] != t[2]) || !(defc[1] != t[0] || defc[2] != t[1] || defc[3] != t[2]) || !(defc[1] != t[0] || defc[2] != t[1] || defc[4] != t[2]) || !(defc[1] != t[0] || defc[3] != t[1] || defc[4] != t[2]) || !(defc[2] != t[0] || defc[3] != t[1] || defc[4] != t[2])).ToList();
                    }
                    // A four-number entry has four triples.
                    if (def.Count == 4)
                    {
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2]) || !(defc[0] != t[0] || defc[1] != t[1] || defc[3] != t[2]) || !(defc[0] != t[0] || defc[2] != t[1] || defc[3] != t[2]) || !(defc[1] != t[0] || defc[2] != t[1] || defc[3] != t[2])).ToList();
                    }
                    // A three-number entry has a single triple, the whole entry.
                    if (def.Count == 3)
                    {
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2])).ToList();
                    }
                    if (thatRes.Count > 0)
                    {
                        var count = 0;
                        // Example: defc 1,2,3,4 and pattern 1,2,4 match only positions 0, 1 and 3,
                        // so count is 1, and with winnersNum {1} the entry is kept.
                        Parallel.ForEach(thatRes, z =>
                        {
                            if (defc[0] == z[0] && defc[1] == z[1] && defc[2] == z[2])
                            {
                                Interlocked.Increment(ref count);
                            }
                            // This block tests def.Count, while the pair branch tests defc.Count.
                            // defc is either def or a copy of the same length, so both give the
                            // same result.
                            if (def.Count > 3)
                            {
                                if (defc[0] == z[0] && defc[1] == z[1] && defc[3] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[0] == z[0] && defc[2] == z[1] && defc[3] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[2] == z[1] && defc[3] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                            }
                            // The extra triples that use position 4 exist only for five-number
                            // entries. A five-number entry can have at most ten triple hits per
                            // pattern.
                            if (def.Count > 4)
                            {
                                if (defc[0] == z[0] && defc[1] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[0] == z[0] && defc[2] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[0] == z[0] && defc[3] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[2] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[3] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[2] == z[0] && defc[3] == z[1] && defc[4] == z[2])
                                {
                                    Interlocked.Increment(ref count);
                                }
                            }
                        });
                        // The shortcut here covers five-number entries, which need 1 to 10, and
                        // four-number entries, which need 1 to 4. A three-number entry always goes
                        // to the exact-count chain.
                        if (def.Count == 5 && winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && winnersNum.Contains(4) && winnersNum.Contains(5) && winnersNum.Contains(6) && winnersNum.Contains(7) && winnersNum.Contains(8) && winnersNum.Contains(9) && winnersNum.Contains(10) && count > 0)
                        {
                            res.Add(def);
                        }
                        else if (def.Count == 4 && winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && winnersNum.Contains(4) && count > 0)
                        {
                            res.Add(def);
                        }
                        else
                        {
                            // As in the pair branch, only the first listed value equal to count
                            // adds the entry, and counts above 10 are dropped.
                            if (winnersNum.Contains(1) && count == 1)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(2) && count == 2)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(3) && count == 3)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(4) && count == 4)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(5) && count == 5)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(6) && count == 6)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(7) && count == 7)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(8) && count == 8)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(9) && count == 9)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(10) && count == 10)
                            {
                                res.Add(def);
                            }
                        }
                    }
                    else
                    {
                        // As with pairs, an entry with no triple hit is kept only when 0 is
                        // listed.
                        if (winnersNum.Contains(0))
                        {
                            res.Add(def);
                        }
                    }
                });
            }
            else if (splitNum == 4)
            {
                // The quad test reads t[0] to t[3], so each pattern needs at least four values.
                Parallel.ForEach(param, def =>
                {
                    var thatRes = new List<List<byte>>();
                    var defc = new List<byte>();
                    if (zuhao)//需要组选，即原数据乱序
                    {
                        var newArr1 = new byte[def.Count];
                        def.CopyTo(newArr1, 0);
                        defc = newArr1.ToList();
                        defc.Sort();
                    }
                    else
                    {
                        defc = def;
                    }
                    // A four-number entry has one quad and a five-number entry has five.
                    if (def.Count == 4)
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2] || defc[3] != t[3])).ToList();
                    else
                        thatRes = newArr.Where(t => !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2] || defc[3] != t[3]) || !(defc[0] != t[0] || defc[1] != t[1] || defc[2] != t[2] || defc[4] != t[3]) || !(defc[0] != t[0] || defc[1] != t[1] || defc[4] != t[3] || defc[3] != t[2]) || !(defc[0] != t[0] || defc[4] != t[3] || defc[2] != t[1] || defc[3] != t[2]) || !(defc[1] != t[0] || defc[4] != t[3] || defc[2] != t[1] || defc[3] != t[2])).ToList();
                    if (thatRes.Count > 0)
                    {
                        var count = 0;
                        // The four extra quads each leave out one of positions 0 to 3. Example:
                        // defc 1,2,3,4,5 and pattern 1,2,4,5 match only positions 0, 1, 3 and 4,
                        // giving count 1.
                        Parallel.ForEach(thatRes, z =>
                        {
                            if (defc[0] == z[0] && defc[1] == z[1] && defc[2] == z[2] && defc[3] == z[3])
                            {
                                Interlocked.Increment(ref count);
                            }
                            if (def.Count > 4)
                            {
                                if (defc[0] == z[0] && defc[1] == z[1] && defc[2] == z[2] && defc[4] == z[3])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[0] == z[0] && defc[1] == z[1] && defc[3] == z[2] && defc[4] == z[3])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[0] == z[0] && defc[2] == z[1] && defc[3] == z[2] && defc[4] == z[3])
                                {
                                    Interlocked.Increment(ref count);
                                }
                                if (defc[1] == z[0] && defc[2] == z[1] && defc[3] == z[2] && defc[4] == z[3])
                                {
                                    Interlocked.Increment(ref count);
                                }
                            }
                        });
                        // A five-number entry has five possible quads. When winnersNum holds every
                        // value from 1 to 5, any hit keeps the entry.
                        if (winnersNum.Contains(1) && winnersNum.Contains(2) && winnersNum.Contains(3) && winnersNum.Contains(4) && winnersNum.Contains(5) && count > 0)
                        {
                            res.Add(def);
                        }
                        else
                        {
                            // Without the full set 1 to 5, only an exact count from 1 to 5 listed
                            // in winnersNum keeps the entry.
                            if (winnersNum.Contains(1) && count == 1)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(2) && count == 2)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(3) && count == 3)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(4) && count == 4)
                            {
                                res.Add(def);
                            }
                            else if (winnersNum.Contains(5) && count == 5)
                            {
                                res.Add(def);
                            }
                        }
                    }
                    else
                    {
                        // An entry with no quad hit is kept only when 0 is listed.
                        if (winnersNum.Contains(0))
                        {
                            res.Add(def);
                        }
                    }
                });


            }

            // ConcurrentBag gives no order, so the result is re-sorted by its numbers. The first
            // entry's length picks the key count, which assumes all entries share one length.
            var r1 = res.ToList();
            // An empty result comes back as an empty list, never null.
            if (r1.Count > 0)
            {
                // Sorting compares the stored entries, so with zuhao set the entries are ordered
                // by their original, unsorted values. Entries whose length is not 3, 4 or 5 keep
                // the bag's arbitrary order.
                if (r1[0].Count == 5)
                {
                    r1 = r1.OrderBy(t => t[0]).ThenBy(s => s[1]).ThenBy(s => s[2]).ThenBy(s => s[3]).ThenBy(s => s[4]).ToList();
                }
                else if (r1[0].Count == 4)
                {
                    r1 = r1.OrderBy(t => t[0]).ThenBy(s => s[1]).ThenBy(s => s[2]).ThenBy(s => s[3]).ToList();
                }
                else if (r1[0].Count == 3)
                {
                    r1 = r1.OrderBy(t => t[0]).ThenBy(s => s[1]).ThenBy(s => s[2]).ToList();
                }
            }
            // The returned list is new, but each entry in it is the same list object that came in
            // through param.
            return r1;
        }

        /// <summary>
        ///     执行组选
        /// </summary>
        public virtual void ExecGroup(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning, SecondaryModel secondaryModel, Action<List<List<byte>>, bool,SecondaryModel> callBack)
        {
            // Each arrangement uses its own unit type, which controls which tuples GoNextData
            // walks through.
            switch (
                CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.Arrangement)
            {
                // The arrangement is read from the current app when the call is made, not from
                // playType. An arrangement not listed in the switch starts no worker, so callBack
                // is never invoked.
                case LotteryArrangement.RepeatPermutation: //排列1、重复
                    ExecGroup_0(function, variables, playType, isRunning,secondaryModel, callBack);
                    break;
                case LotteryArrangement.DistrinctPermutation: //排列2、不重复
                    ExecGroup_1(function, variables, playType, isRunning,secondaryModel, callBack);
                    break;
                case LotteryArrangement.RepeatCombination: //组合1、重复
                    ExecGroup_2(function, variables, playType, isRunning,secondaryModel, callBack);
                    break;
                case LotteryArrangement.DistrinctCombination: //组合2、不重复
                    ExecGroup_3(function, variables, playType, isRunning,secondaryModel, callBack);
                    break;
            }
        }

        /// <summary>
        /// Each selected position gets its own value range, taken from the lottery's number info.
        /// The values are cast to byte, so ranges must fit in 0 to 255.
        /// </summary>
        private List<NumberDuring> InitDataMap(LotteryPlayType playType)
        {
            // dataMap[k] belongs to the k-th entry of NumberIndexs, which is also the order in
            // which data is later copied into the variables.
            var dataMap = new List<NumberDuring>(playType.NumberIndexs.Count);
            foreach (var i in playType.NumberIndexs)
            {
                // NumberInfos is indexed by the lottery position i, not by the entry's place in
                // NumberIndexs.
                var info = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp
                    .CurrentLotteryInfo.NumberInfos[i];
                dataMap.Add(new NumberDuring((byte)info.MaxValue, (byte)info.MinValue));
            }
            return dataMap;
        }

        /// <summary>
        /// This builds index ranges of selected positions that belong to one number group. Min is
        /// the first index and Max is the last index in data. Example: groups {0,1,2} and {3,4}
        /// with positions 1, 2 and 3 selected give the ranges 0..1 and 2..2. Groups with no
        /// selected position are skipped.
        /// </summary>
        private List<NumberDuring> InitDataGroup(LotteryPlayType playType)
        {
            var dataGroup = new List<NumberDuring>();
            // With a single number group, all selected positions form one range, from 0 to the
            // last index of data.
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Count == 1)
            {
                dataGroup.Add(new NumberDuring((byte)(playType.NumberIndexs.Count - 1), 0));
            }
            else
            {
                var count = 0;
                // Groups are visited in the order Values yields them. count keeps running across
                // groups, so each group's range starts right after the previous group's selected
                // positions.
                foreach (var list in
                      CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp
                        .CurrentLotteryInfo.NumberGroups.Values)
                {
                    // count2 keeps the index where this group's range would start.
                    int count2 = count;
                    foreach (var i in list)
                    {
                        if (playType.NumberIndexs.Contains(i))
                        {
                            count++;
                        }
                    }
                    // If count has not grown, the group has no selected position, and no range is
                    // added for it.
                    if (count != count2)
                    {
                        dataGroup.Add(new NumberDuring((byte)(count - 1), (byte)count2));
                    }
                }
            }

            return dataGroup;
        }

        //重复、排列
        private void ExecGroup_0(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning, SecondaryModel secondaryModel, Action<List<List<byte>>, bool,SecondaryModel> callBack)
        {
            // Runs the formula over every tuple produced by a chain of
            // GroupDataUnit_RepeatPermutation units that share the data array. Which tuples appear
            // is decided by those units. Filtering and the optional merge into distinct
            // combinations follow before the callback.
            BackgroundWorker newCurrentBallInfoThread = new BackgroundWorker();
            newCurrentBallInfoThread.DoWork += (s, ex) =>
            {
                lock (this)  //主要解决线程done时axis返回问题
                {
                    bool overCount = false;
                    List<List<Byte>> groupNumbers = new List<List<Byte>>();
                    var sNumbers = playType.NumberIndexs;

                    // Both lists are rebuilt for each run from the current lottery, so a lottery
                    // switch between runs is picked up.
                    var dataGroup = InitDataGroup(playType);
                    var dataMap = InitDataMap(playType);
                    // data is the one buffer that every unit writes its value into. Each loop pass
                    // reads the tuple it currently holds.
                    var data = new byte[dataMap.Count];
                    GroupDataUnit_RepeatPermutation current = null;
                    // Units are created in position order, so after this loop current refers to
                    // the last position.
                    for (var i = 0; i < data.Length; i++)
                    {
                        // The flag marks a unit that starts a group, so the enumeration can
                        // restart its rule at group boundaries. The units are linked Prev/Next,
                        // and the last unit becomes current.
                        var item = new GroupDataUnit_RepeatPermutation(data, i, dataMap[i],
                                                                dataGroup.Count(x => x.MinValue == i) != 0);
                        if (current != null)
                        {
                            item.Prev = current;
                            current.Next = item;
                        }
                        current = item;
                    }
                    // Initialization and stepping start from the last unit, which drives the chain
                    // like an odometer.
                    current.InitData();
                    // The tuple set by InitData is tested before the first GoNextData, so the
                    // starting tuple is included.
                    while (isRunning.Data)
                    {
                        for (var j = 0; j < sNumbers.Count; j++)
                        {
                            // data[j] feeds variables[NumberIndexs[j]], in the same order that
                            // InitDataMap used to build the ranges.
                            variables[sNumbers[j]].Data.Value = data[j];
                        }
                        if (function.GetData() == 1)
                        {
                            // Once the cap is reached, this iteration's match is not stored, and
                            // the loop ends at the check below.
                            if (groupNumbers.Count >= 100000)
                            {
                                overCount = true;
                            }
                            else
                            {
                                // ToList takes a snapshot, because the next GoNextData overwrites
                                // data.
                                groupNumbers.Add(data.ToList());
                            }
                        }
                        function.ResetData();
                        // A run ends either when it hits the cap or when the enumeration is
                        // exhausted. If isRunning turns false first, the while loop exits and the
                        // callback is never invoked.
                        if (overCount || !current.GoNextData())
                        {
                            if (secondaryModel != null)
                            {
                                for (int i = 0; i < secondaryModel.cptCount; i++)
                                {
                                    groupNumbers = CptPinJie(groupNumbers, secondaryModel, i);
                                }
                                // Only the repeat-permutation path collapses results into sorted,
                                // distinct combinations after filtering.
                                if (secondaryModel.IsZuhao)
                                {
                                    // IsZuhao is a separate switch from the per-rule zuhao list
                                    // that CptPinJie reads, and it applies after all rules.
                                    groupNumbers = Zuxuan(groupNumbers);
                                }

                            }

                            // As in the candidate-list path, the callback runs on the worker
                            // thread with the lock held.
                            callBack.Invoke(groupNumbers, overCount,secondaryModel);
                            // The break leaves the while loop, so the callback runs at most once
                            // per run.
                            break;
                        }
                    }
                }
            };
            newCurrentBallInfoThread.RunWorkerAsync();
        }

        /// <summary>
        /// Each result is sorted, and a result is added only if no equal sorted result is already
        /// there. The scan is linear, so large inputs cost quadratic time. The first occurrence
        /// keeps its place.
        /// </summary>
        private List<List<byte>> Zuxuan(List<List<Byte>> groupNumbers)
        {
            var r = groupNumbers;
            var newr = new List<List<byte>>();
            foreach (var item in r)
            {
                // OrderBy builds a new list, so the entries in groupNumbers stay unsorted.
                // Example: 3,1,2 and 2,3,1 both become 1,2,3, and only the first occurrence is
                // kept.
                var newitem = item.OrderBy(t => t).ToList();
                if (!ContainGroupDatItem(newr, newitem))
                {
                    newr.Add(newitem);
                }
            }
            return newr;

        }

        /// <summary>
        /// This compares element by element over the stored item's length, so it assumes all items
        /// are the same length. An empty item matches anything.
        /// </summary>
        private bool ContainGroupDatItem(List<List<byte>> dataSource, List<byte> newItem)
        {
            foreach (var item in dataSource)
            {
                var bol = true;
                // Example: a stored 1,2,3 against a new 1,2,4 differs at index 2, so the scan
                // moves on to the next stored item.
                for (var i = 0; i < item.Count; i++)
                {
                    if (item[i] != newItem[i])
                    {
                        bol = false;
                        break;
                    }
                }
                if (bol == true)
                {
                    return true;
                }
            }
            return false;
        }



        //不重复、排列
        private void ExecGroup_1(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning, SecondaryModel secondaryModel, Action<List<List<byte>>, bool, SecondaryModel> callBack)
        {
            // Follows the same flow as ExecGroup_0 but uses GroupDataUnit_DistrinctPermutation
            // units, which decide the tuples visited. No merge into distinct combinations follows
            // the filters.
            BackgroundWorker newCurrentBallInfoThread = new BackgroundWorker();
            newCurrentBallInfoThread.DoWork += (s, ex) =>
            {
                // Because this lock is the same one the other paths take, runs of different
                // arrangements on one engine also wait for each other.
                lock (this)  //主要解决线程done时axis返回问题
                {
                    bool overCount = false;
                    List<List<Byte>> groupNumbers = new List<List<Byte>>();
                    var sNumbers = playType.NumberIndexs;


                    var dataGroup = InitDataGroup(playType);
                    var dataMap = InitDataMap(playType);
                    var data = new byte[dataMap.Count];
                    GroupDataUnit_DistrinctPermutation current = null;
                    for (var i = 0; i < data.Length; i++)
                    {
                        var item = new GroupDataUnit_DistrinctPermutation(data, i, dataMap[i],
                                                                dataGroup.Count(x => x.MinValue == i) != 0);
                        if (current != null)
                        {
                            item.Prev = current;
                            current.Next = item;
                        }
                        current = item;
                    }
                    // InitData is called on the last unit, as in ExecGroup_0, and the unit chain
                    // drives the values in data.
                    current.InitData();
                    while (isRunning.Data)
                    {
                        for (var j = 0; j < sNumbers.Count; j++)
                        {
                            variables[sNumbers[j]].Data.Value = data[j];
                        }
                        if (function.GetData() == 1)
                        {
                            if (groupNumbers.Count >= 100000)
                            {
                                overCount = true;
                            }
                            else
                            {
                                // The snapshot is needed because data is reused for the next
                                // tuple.
                                groupNumbers.Add(data.ToList());
                            }
                        }
                        function.ResetData();
                        // Reaching the cap or exhausting the units ends the run. A stop request
                        // instead leaves the while loop without calling back.
                        if (overCount || !current.GoNextData())
                        {
                            if (secondaryModel != null)
                            {
                                for (int i = 0; i < secondaryModel.cptCount; i++)
                                {
                                    groupNumbers = CptPinJie(groupNumbers, secondaryModel, i);
                                }
                            }

                            // callBack runs on the worker thread, while the lock is still held.
                            callBack.Invoke(groupNumbers, overCount, secondaryModel);
                            break;
                        }
                    }
                }
            };
            newCurrentBallInfoThread.RunWorkerAsync();
        }

        //重复、组合
        private void ExecGroup_2(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning, SecondaryModel secondaryModel, Action<List<List<byte>>, bool,SecondaryModel> callBack)
        {
            // Follows the same flow as ExecGroup_0 but uses GroupDataUnit_RepeatCombination units,
            // which decide the tuples visited. No merge step follows the filters.
            BackgroundWorker newCurrentBallInfoThread = new BackgroundWorker();
            newCurrentBallInfoThread.DoWork += (s, ex) =>
            {
                lock (this)  //主要解决线程done时axis返回问题
                {
                    bool overCount = false;
                    List<List<Byte>> groupNumbers = new List<List<Byte>>();
                    var sNumbers = playType.NumberIndexs;

                    var dataGroup = InitDataGroup(playType);
                    var dataMap = InitDataMap(playType);
                    var data = new byte[dataMap.Count];
                    GroupDataUnit_RepeatCombination current = null;
                    for (var i = 0; i < data.Length; i++)
                    {
                        var item = new GroupDataUnit_RepeatCombination(data, i, dataMap[i],
                                                                dataGroup.Count(x => x.MinValue == i) != 0);
                        if (current != null)
                        {
                            item.Prev = current;
                            current.Next = item;
                        }
                        current = item;
                    }
                    // The starting tuple from InitData is tested first, before any GoNextData
                    // call.
                    current.InitData();
                    while (isRunning.Data)
                    {
                        for (var j = 0; j < sNumbers.Count; j++)
                        {
                            variables[sNumbers[j]].Data.Value = data[j];
                        }
                        if (function.GetData() == 1)
                        {
                            if (groupNumbers.Count >= 100000)
                            {
                                overCount = true;
                            }
                            else
                            {
                                // Each match is stored as a copy of data, because the buffer is
                                // overwritten on the next step.
                                groupNumbers.Add(data.ToList());
                            }
                        }
                        function.ResetData();
                        // The run ends here when the cap is reached or the units are exhausted.
                        // After that, the filters run in rule order.
                        if (overCount || !current.GoNextData())
                        {
                            if (secondaryModel != null)
                            {
                                for (int i = 0; i < secondaryModel.cptCount; i++)
                                {
                                    groupNumbers = CptPinJie(groupNumbers, secondaryModel, i);
                                }
                            }

                            // callBack runs on the worker thread, while the lock is still held.
                            callBack.Invoke(groupNumbers, overCount,secondaryModel);
                            break;
                        }
                    }
                }
            };
            newCurrentBallInfoThread.RunWorkerAsync();
        }

        //不重复、组合
        private void ExecGroup_3(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning,SecondaryModel secondaryModel, Action<List<List<byte>>, bool,SecondaryModel> callBack)
        {
            // Follows the same flow as ExecGroup_0 but uses GroupDataUnit_DistrinctCombination
            // units, which decide the tuples visited. No merge step follows the filters.
            BackgroundWorker newCurrentBallInfoThread = new BackgroundWorker();
            newCurrentBallInfoThread.DoWork += (s, ex) =>
            {
                lock (this)  //主要解决线程done时axis返回问题
                {
                    bool overCount = false;
                    List<List<Byte>> groupNumbers = new List<List<Byte>>();
                    var sNumbers = playType.NumberIndexs;

                    var dataGroup = InitDataGroup(playType);
                    var dataMap = InitDataMap(playType);
                    var data = new byte[dataMap.Count];
                    GroupDataUnit_DistrinctCombination current = null;
                    for (var i = 0; i < data.Length; i++)
                    {
                        var item = new GroupDataUnit_DistrinctCombination(data, i, dataMap[i],
                                                                dataGroup.Count(x => x.MinValue == i) != 0);
                        if (current != null)
                        {
                            item.Prev = current;
                            current.Next = item;
                        }
                        current = item;
                    }
                    // Initialization starts from the last unit, as in the other enumerating paths.
                    current.InitData();
                    while (isRunning.Data)
                    {
                        for (var j = 0; j < sNumbers.Count; j++)
                        {
                            variables[sNumbers[j]].Data.Value = data[j];
                        }
                        if (function.GetData() == 1)
                        {
                            if (groupNumbers.Count >= 100000)
                            {
                                overCount = true;
                            }
                            else
                            {
                                // Each match is stored as a copy of data, because the buffer is
                                // reused.
                                groupNumbers.Add(data.ToList());
                            }
                        }
                        function.ResetData();
                        // Reaching the cap or exhausting the units ends the run. A stop request
                        // leaves the loop without calling back.
                        if (overCount || !current.GoNextData())
                        {
                            if (secondaryModel != null)
                            {
                                for (int i = 0; i < secondaryModel.cptCount; i++)
                                {
                                    groupNumbers = CptPinJie(groupNumbers, secondaryModel, i);
                                }
                            }

                            // callBack runs on the worker thread, while the lock is still held.
                            callBack.Invoke(groupNumbers, overCount,secondaryModel);
                            break;
                        }
                    }
                }
            };
            newCurrentBallInfoThread.RunWorkerAsync();
        }
    }
}
