/*
 * Registers the AutoMapper maps between the app's board models, the shared API responses, the DAL
 * entities, the DTOs and the popup view model. Map adds every map to the profile expression it is
 * given, so it has to run while the mapper configuration is being built and before any mapping
 * happens. Several maps read helper methods or the current player at mapping time.
 */
using AutoMapper;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Models;
using DorraNor.DAL.Entities;
using DorraNor.DTOs;
using DorraNor.Extensions;
using DorraNor.Helpers;
using DorraNor.Models;
using DorraNor.Models.BoardModel;
using DorraNor.ViewModels;
using Board = DorraNor.Models.BoardModel.Board;

namespace DorraNor.Infrastructure.Automapper.Mappings
{
    public class ObjectMapper : IObjectMapper
    {
        public void Map(IProfileExpression cfg)
        {
            // Dealer becomes its int value, and both call lists are flattened to strings by
            // GetBidString. The hands list is read at index 0 for West and index 2 for East, so it
            // needs at least three entries. The notes, score and sacrifice fields are excluded
            // here.
            cfg.CreateMap<Board, CompactBoard>()
                .MapProperties(dest => dest.Id, src => src.CompactBoardId)
                .MapProperties(dest => dest.BaseBoardNumber, src => src.baseBoardNumber)
                .MapProperties(dest => dest.Dealer, src => (int) src.Dealer)
                .MapProperties(dest => dest.RoboCalls, src => src.GetBidString(src.RoboCalls))
                .MapProperties(dest => dest.RoboCallsExplanation, src => src.GetExplanationString(src.RoboCalls))
                .MapProperties(dest => dest.ActualCalls, src => src.GetBidString(src.ActualCalls))
                .MapProperties(dest => dest.HandWest, src => src.hands[0].DeckString)
                .MapProperties(dest => dest.HandEast, src => src.hands[2].DeckString)
                .Ignore(dest => dest.TopicTitle)
                .Ignore(dest => dest.Sacr1NS)
                .Ignore(dest => dest.Sacr2NS)
                .Ignore(dest => dest.Sacr3NS)
                .Ignore(dest => dest.Sacr1EW)
                .Ignore(dest => dest.Sacr2EW)
                .Ignore(dest => dest.PlayerNotes)
                .Ignore(dest => dest.PartnerNotes)
                .Ignore(dest => dest.MyNotes)
                .Ignore(dest => dest.Points)
                .Ignore(dest => dest.IMP)
                .Ignore(dest => dest.PointRewardedContracts)
                .Ignore(dest => dest.PointScoredContract)
                .Ignore(dest => dest.Sacr3EW);

            // Each nickname falls back to the email when the nickname is null, empty or
            // whitespace. Dealer is cast back to PositionType, so the int has to match an enum
            // value. The three NS/EW pairs become Sacrifice objects. Hands and both call lists are
            // excluded, so they are not rebuilt from the compact strings.
            cfg.CreateMap<CompactBoard, Board>()
                .MapProperties(dest => dest.CompactBoardId, src => src.Id)
                .MapProperties(dest => dest.baseBoardNumber, src => src.BaseBoardNumber)
                .MapProperties(dest => dest.WestNickName, src => string.IsNullOrWhiteSpace(src.WestNickName) ? src.WestEmail : src.WestNickName)
                .MapProperties(dest => dest.EastNickName, src => string.IsNullOrWhiteSpace(src.EastNickName) ? src.EastEmail : src.EastNickName)
                .MapProperties(dest => dest.Dealer, src => (PositionType) src.Dealer)
                .MapProperties(dest => dest.Sacr1, src => new Sacrifice(src.Sacr1NS, src.Sacr1EW))
                .MapProperties(dest => dest.Sacr2, src => new Sacrifice(src.Sacr2NS, src.Sacr2EW))
                .MapProperties(dest => dest.Sacr3, src => new Sacrifice(src.Sacr3NS, src.Sacr3EW))
                .MapProperties(dest => dest.Notes, src => src.MyNotes)
                .Ignore(dest => dest.RoboCalls)
                .Ignore(dest => dest.hands)
                .Ignore(dest => dest.Email)
                .Ignore(dest => dest.ActualCalls);

            // The contracts go through ConvertToCardIcon first and then through FormatContract.
            // The statistics and reward fields are excluded.
            cfg.CreateMap<Belnolin.Core.Shared.Models.PointContracts, Models.PointContracts>()
                .Ignore(item => item.ShowStatistics)
                .Ignore(item => item.Statistics)
                .Ignore(item => item.IsBoardReward)
                .MapProperties(dest => dest.Contracts,
                    src => src.Contracts.ConvertToCardIcon().FormatContract());

            // The same fallback applies here: a blank NickName puts the email in PlayerName.
            cfg.CreateMap<PlayerModel, AppPlayerModel>()
                .MapProperties(dest => dest.PlayerName, src => string.IsNullOrWhiteSpace(src.NickName) ? src.Email : src.NickName)
                .Ignore(dest => dest.IsFromGuruSelection);

            // Both members depend on App.CurrentPlayer, so it must be set before this map runs.
            // When the current player is the East player, the East notes and East observing status
            // are used. Any other player, not only West, gets the West values. IsObserved is true
            // only when the chosen status is Opened.
            cfg.CreateMap<FinishedBoardPreviewResponse, FinishedBoardPreviewDto>()
                .MapProperties(dest => dest.Notes,
                    src => src.EastPlayerId == App.CurrentPlayer.PlayerId ? src.EastPlayerNotes : src.WestPlayerNotes)
                .MapProperties(dest => dest.IsObserved,
                    src => src.EastPlayerId == App.CurrentPlayer.PlayerId ? src.EastObservingStatus == Belnolin.Core.Shared.Enum.ObservingStatus.Opened : src.WestObservingStatus == Belnolin.Core.Shared.Enum.ObservingStatus.Opened);

            cfg.CreateMap<DAL.Entities.Board, FinishedBoardPreview>();
            cfg.CreateMap<DAL.Entities.Board, FinishedBoardPreviewDto>();
            // Id and IsHidden are excluded, so mapping a DTO onto an existing entity keeps that
            // entity's key and hidden flag.
            cfg.CreateMap<FinishedBoardPreviewDto, DAL.Entities.Board>().Ignore(item => item.Id).Ignore(item => item.IsHidden);
            // The entity-to-entity copy excludes the same two members, so an existing row keeps
            // its identity when another board's values are copied onto it.
            cfg.CreateMap<DAL.Entities.Board, DAL.Entities.Board>().Ignore(item => item.Id).Ignore(item => item.IsHidden);

            cfg.CreateMap<FinishedBoardResponse, FinishedBoardDto>();

            cfg.CreateMap<ActiveBoardResponse, ActiveBoardDto>();


            // These member renames line up the compact board with the active-board DTO. Notes,
            // FinalNote, message flags and DealsetCode are excluded.
            cfg.CreateMap<CompactBoard, ActiveBoardDto>()
                .ForMember(dest => dest.BoardId, mo => mo.MapFrom(src => src.Id))
                .ForMember(dest => dest.BoardNumber, mo => mo.MapFrom(src => src.Number))
                .ForMember(dest => dest.WestHand, mo => mo.MapFrom(src => src.HandWest))
                .ForMember(dest => dest.EastHand, mo => mo.MapFrom(src => src.HandEast))
                .ForMember(dest => dest.EastPlayerName, mo => mo.MapFrom(src => src.EastNickName))
                .ForMember(dest => dest.WestPlayerName, mo => mo.MapFrom(src => src.WestNickName))
                .Ignore(item => item.Notes)
                .Ignore(item => item.FinalNote)
                .Ignore(item => item.HasMessages)
                .Ignore(item => item.HasNewMessage)
                .Ignore(item => item.DealsetCode);

            // This uses the same renames as the CompactBoard map, but here ActualCalls is
            // excluded, while FinalNote and DealsetCode are left to the map's default handling.
            cfg.CreateMap<NewBoardResponse, ActiveBoardDto>()
                .ForMember(dest => dest.BoardId, mo => mo.MapFrom(src => src.Id))
                .ForMember(dest => dest.BoardNumber, mo => mo.MapFrom(src => src.Number))
                .ForMember(dest => dest.WestHand, mo => mo.MapFrom(src => src.HandWest))
                .ForMember(dest => dest.EastHand, mo => mo.MapFrom(src => src.HandEast))
                .ForMember(dest => dest.EastPlayerName, mo => mo.MapFrom(src => src.EastNickName))
                .ForMember(dest => dest.WestPlayerName, mo => mo.MapFrom(src => src.WestNickName))
                .Ignore(item => item.ActualCalls)
                .Ignore(item => item.Notes)
                .Ignore(item => item.HasMessages)
                .Ignore(item => item.HasNewMessage);            

            // ConstructUsingServiceLocator builds the destination through the configured service
            // locator, so the view model has to be resolvable there. The action, command and
            // bid-points members are excluded.
            cfg.CreateMap<MagazineContest, FinishedTopicInformationPopupViewModel>()
                .Ignore(vm => vm.OKAction)
                .Ignore(vm => vm.CancelAction)
                .Ignore(vm => vm.OKCommand)
                .Ignore(vm => vm.CancelCommand)
                .Ignore(vm => vm.currentPlayerBidPoints)
                .ConstructUsingServiceLocator();
        }
    }
}
