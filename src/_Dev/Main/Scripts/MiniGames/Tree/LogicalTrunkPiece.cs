/*
 * Holds the left and right branch types of one trunk segment. GOTrunk is not set by the
 * constructor.
 */
using UnityEngine;

public class LogicalTrunkPiece 
{
    public BranchType leftBranch;
    public BranchType rightBranch;
    public GameObject GOTrunk;

    public LogicalTrunkPiece(BranchType leftBranch, BranchType rightBranch) {
        this.leftBranch = leftBranch;
        this.rightBranch = rightBranch;
    }
}
