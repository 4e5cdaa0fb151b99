/*
 * Bundles a list of boards with a TotalCount that is set independently of that list's length.
 */
using DorraNor.DAL.Entities;
using System.Collections.Generic;

namespace DorraNor.DAL.Repositories
{
    public class FinishedBoardsChunk
    {
        public int TotalCount { get; set; }
        public List<Board> Boards { get; set; }
    }
}
