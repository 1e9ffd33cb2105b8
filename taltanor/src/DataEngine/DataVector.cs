/*
 * Holds a float in a grid of nodes linked in four directions: Left/Right along the array and
 * Prev/Next vertically. The one-argument indexer walks vertical links from this node. The
 * two-argument indexer first walks horizontal links and then hands off to the vertical indexer, so
 * any reachable cell can be read by relative offsets. Walking past the edge of the grid returns
 * NaN instead of throwing, and a new node also starts as NaN.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 数据元素，在数据矩阵中表示一个元素的值
    /// </summary>
    public class DataVector
    {
        /// <summary>
        /// 垂直方向取值
        /// </summary>
        /// <param name="yIndex">正值在下方获取，负值在上方获取</param>
        /// <returns>垂直方向索引到的值</returns>
        public float this[int yIndex]
        {
            get
            {
                // Offset 0 is this node's own value, without following any link.
                if (yIndex == 0)
                {
                    return Value;
                }
                DataVector currentVector = this;
                if (yIndex > 0)
                {
                    // Each step moves one link down and counts the offset toward zero. For
                    // example, yIndex 2 follows NextDataVector twice and returns that node's
                    // Value, or NaN if either link is missing.
                    while (yIndex != 0)
                    {
                        yIndex--;

                        currentVector = currentVector.NextDataVector;

                        if (currentVector == null)
                        {
                            return float.NaN;
                        }
                    }

                    return currentVector.Value;
                }
                else
                {
                    // Negative offsets count up toward zero, following PrevDataVector once per
                    // step.
                    while (yIndex != 0)
                    {
                        yIndex++;

                        currentVector = currentVector.PrevDataVector;
                        if (currentVector == null)
                        {
                            return float.NaN;
                        }
                    }

                    return currentVector.Value;
                }
            }
        }

        /// <summary>
        /// 数据矩阵数组方向取值
        /// </summary>
        /// <param name="xIndex">正值在后方获取，负值在前方获取</param>
        /// <param name="yIndex">参考垂直方向取值</param>
        /// <returns>数组方向索引到的值</returns>
        public float this[int xIndex, int yIndex]
        {
            get
            {
                // With no horizontal move, the vertical indexer on this node handles the whole
                // lookup.
                if (xIndex == 0)
                {
                    return this[yIndex];
                }
                DataVector currentVector = this;
                if (xIndex > 0)
                {
                    while (xIndex != 0)
                    {
                        xIndex--;

                        currentVector = currentVector.RightDataVector;

                        if (currentVector == null)
                        {
                            return float.NaN;
                        }
                    }
                }
                else
                {
                    while (xIndex != 0)
                    {
                        xIndex++;

                        currentVector = currentVector.LeftDataVector;
                        if (currentVector == null)
                        {
                            return float.NaN;
                        }
                    }
                }

                // The vertical offset is applied from the column reached. For example, [1, -1]
                // moves one node right and then one node up.
                return currentVector[yIndex];
            }
        }

        /// <summary>
        /// 当前数据的值
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// 当前数据左边的数据，数组方向
        /// </summary>
        public DataVector LeftDataVector { get; set; }

        /// <summary>
        /// 当前数据右边的数据，数组方向
        /// </summary>
        public DataVector RightDataVector { get; set; }

        /// <summary>
        /// 当前数据上方的数据，垂直方向
        /// </summary>
        public DataVector PrevDataVector { get; set; }

        /// <summary>
        /// 当前数据下方的数据，垂直方向
        /// </summary>
        public DataVector NextDataVector { get; set; }

        /// <summary>
        /// 无数据构造一个矩阵数据
        /// </summary>
        public DataVector()
        {
            // NaN marks the absence of data, matching what the indexers return for missing
            // neighbours.
            this.Value = float.NaN;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
