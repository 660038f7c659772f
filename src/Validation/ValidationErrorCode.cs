namespace ALTENOR.Validation
{
    /// <summary>
    /// Codes whose rules need data the program does not hold (structures, envelopes, mezzanines,
    /// partition walls) are kept for the server's validation and the main window's switch.
    /// </summary>
    public enum ValidationErrorCode
    {
        // Customer and site
        CustomerNameEmpty,
        NotYetServiceableZipCode,
        SameAsCustomerOnInvalidSitePerson,

        // Building structure
        FrontBaysShouldHaveAnEndwallPostAtBothEnds,
        FrontEnvelopeDifferentFromFrontWallWidth,
        FrontWallEaveHeightSmallerThanEndwallPostHeight,
        FrontWallErectionTypeNotAllowed,
        InvalidFrontEnvelope,
        LeftEaveHeightNotOnBayPost,
        RightEaveHeightNotOnBayPost,
        OverallBuildingIsTooTall,
        ProposedClearSpanNotPossible,
        ProposedClearSpanWidthNotPossible,
        FrontEnvelopeNotPossible,

        // Job
        ChangeOrderEmpty,

        // Walls, bays and openings
        OpeningTooCloseToEndwallPost,
        OpeningTooCloseToLeftOrRightWall,
        LeftmostAndRightmostBayMayNotBeOpen,
        OpeningHasNoDimensions,
        StartingBayStructureAndOpeningCombinations,
        EndingBayStructureAndOpeningCombinations,
        WalkInDoorNotAllowedInMiddleOfBuilding,
        OpeningCannotBeCenteredInBayBecauseOfOffset,
        BayCannotBeOpenBecauseOfOpenings,
        BayHasMoreThanOneOpening,
        OnlyTwoOpeningsAllowedInBayWithStructure,
        BayHasNoStructureButOpenings,
        BayHasNoStructureAndOpenings,
        BayHasNoVerticalClearance,
        MetalBackStyleHasOnlyXBraceInStartingBay,
        BayStructureCannotBeBuilt,

        // Partition walls and mezzanines
        BaysSpanningPartitionWallsNotAllowed,
        ErectionVariantMezzanineTooLong,
        ErectionVariantMezzanineTooWide,
        MezzanineTooNearFrontWall,

        // Geometry checks of the walls (Values: the opening or bay first, then its bay)
        FramedOpeningAboveRoofLine,
        WideOpeningAboveRoofLine,
        FramedOpeningOutsideBay,
        FramedOpeningsTooClose,
        FramedOpeningInInsetBay,
        WideOpeningBayWidthOutOfRange,
        ParapetTooHigh
    }
}
