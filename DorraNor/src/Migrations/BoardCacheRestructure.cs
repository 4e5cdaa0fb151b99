using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace DorraNor.Migrations
{
    public partial class BoardCacheRestructure : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {

            // Every cached deal in "Boards" is discarded and nothing is copied across, so the new
            // "Board" table starts empty and the cache must be filled again.
            // A new device has no "Boards" table, since no migration creates it.
            migrationBuilder.Sql("DROP TABLE IF EXISTS \"Boards\";");

            // The designer model for this migration lists the same columns, so a change here needs
            // the matching change there. Only the text columns and LastModified accept null.
            migrationBuilder.CreateTable(
                name: "Board",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ActualCalls = table.Column<string>(nullable: true),
                    BoardId = table.Column<int>(nullable: false),
                    BoardNumber = table.Column<int>(nullable: false),
                    Dealer = table.Column<int>(nullable: false),
                    EastHand = table.Column<string>(nullable: true),
                    EastObservingStatus = table.Column<int>(nullable: false),
                    EastPlayerId = table.Column<int>(nullable: false),
                    EastPlayerName = table.Column<string>(nullable: true),
                    HasMessages = table.Column<bool>(nullable: false),
                    HasUnreadMessage = table.Column<bool>(nullable: false),
                    IsHidden = table.Column<bool>(nullable: false),
                    LastModified = table.Column<DateTime>(nullable: true),
                    Notes = table.Column<string>(nullable: true),
                    PointScoredContract = table.Column<string>(nullable: true),
                    Points = table.Column<int>(nullable: false),
                    Stars = table.Column<int>(nullable: false),
                    TopicBoard = table.Column<bool>(nullable: false),
                    WestHand = table.Column<string>(nullable: true),
                    WestObservingStatus = table.Column<int>(nullable: false),
                    WestPlayerId = table.Column<int>(nullable: false),
                    WestPlayerName = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The key is only the generated Id, so no constraint stops two rows sharing a
                    // BoardId.
                    table.PrimaryKey("PK_Board", x => x.Id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
