/*
 * Response describing a newly created board, built from a board template, the two players and a
 * timestamp. Callers go through the static CreateNewBoardResponse factory, which forwards to a
 * private constructor. That constructor copies the dealer, calls, note, number, topic,
 * vulnerability, hands and dealset code from the template. It takes the board id, player ids,
 * nicknames, last-modified time and optional guru level from its arguments. The public
 * parameterless constructor leaves every property at its default.
 */
using System;
using Belnolin.Core.Shared.ApiResponses.CompactBoards.Base;
using Belnolin.Core.Shared.ApiResponses.Dto;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards;

public class NewBoardResponse
{
    public int Id { get; set; }
    public PositionType Dealer { get; set; }
    public string RoboCalls { get; set; }
    public string RoboCallsExplanation { get; set; }
    public string FinalNote { get; set; }
    public int EastPlayerId { get; set; }
    public int WestPlayerId { get; set; }
    public int BoardTemplateId { get; set; }
    public int Number { get; set; }
    public int? TopicId { get; set; }
    public string TopicTitle { get; set; }
    public string Vulnerable { get; set; }
    public string HandWest { get; set; }
    public string HandEast { get; set; }
    public DifficultyLevel? GuruLevel { get; set; }
    /// <summary>
    /// The private constructor never assigns this, so it stays null unless set afterwards.
    /// </summary>
    public DateTimeOffset? CreateDate { get; set; }
    public DateTimeOffset? LastModified { get; set; }
    public string WestNickName { get; set; }
    public string EastNickName { get; set; }
    public string DealsetCode { get; set; }

    public NewBoardResponse()
    {
    }
    
    /// <summary>
    /// The only route to the private constructor from outside; guruLevel is null when omitted.
    /// </summary>
    public static NewBoardResponse CreateNewBoardResponse(int boardId,
        BoardTemplateDto boardTemplateDto,
        int eastPlayerId,
        int westPlayerId,
        string eastNickName,
        string westNickName,
        DateTimeOffset? lastModified,
        DifficultyLevel? guruLevel = null) => new NewBoardResponse(
        boardId,
        boardTemplateDto,
        eastPlayerId,
        westPlayerId,
        eastNickName,
        westNickName,
        lastModified,
        guruLevel
    );

    private NewBoardResponse(int boardId,
        BoardTemplateDto boardTemplateDto,
        int eastPlayerId,
        int westPlayerId,
        string eastNickName,
        string westNickName,
        DateTimeOffset? lastModified,
        DifficultyLevel? guruLevel = null)
    {
        Id = boardId;
        // boardTemplateDto must not be null: this first access to it would throw
        // NullReferenceException.
        Dealer = boardTemplateDto.Dealer;
        RoboCalls = boardTemplateDto.RoboCalls;
        RoboCallsExplanation = boardTemplateDto.RoboCallsExplanation;
        FinalNote = boardTemplateDto.FinalNote;
        EastPlayerId = eastPlayerId;
        WestPlayerId = westPlayerId;
        EastNickName = eastNickName;
        WestNickName = westNickName;
        // BoardTemplateId takes the template's own Id, while Id holds the boardId argument.
        BoardTemplateId = boardTemplateDto.Id;
        Number = boardTemplateDto.Number;
        TopicId = boardTemplateDto.TopicId;
        TopicTitle = boardTemplateDto.TopicTitle;
        Vulnerable = boardTemplateDto.Vulnerable;
        HandWest = boardTemplateDto.HandWest;
        HandEast = boardTemplateDto.HandEast;
        GuruLevel = guruLevel;
        LastModified = lastModified;
        DealsetCode = boardTemplateDto.DealsetCode;
    }
}
