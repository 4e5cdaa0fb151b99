using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace DorraNor.Migrations
{
    public partial class RecreateBoardTable : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Columns must stay in step with the BuildTargetModel snapshot; string columns and
            // LastModified accept null, while the int and bool columns always need a value.
            migrationBuilder.CreateTable(
                name: "BoardTable",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ActualCalls = table.Column<string>(nullable: true),
                    BoardId = table.Column<int>(nullable: false),
                    BoardNumber = table.Column<int>(nullable: false),
                    Dealer = table.Column<int>(nullable: false),
                    EastHand = table.Column<string>(nullable: true),
                    EastPlayerId = table.Column<int>(nullable: false),
                    EastPlayerName = table.Column<string>(nullable: true),
                    HasMessages = table.Column<bool>(nullable: false),
                    HasUnreadMessage = table.Column<bool>(nullable: false),
                    IsHidden = table.Column<bool>(nullable: false),
                    IsObserved = table.Column<bool>(nullable: false),
                    LastModified = table.Column<DateTime>(nullable: true),
                    Notes = table.Column<string>(nullable: true),
                    PointScoredContract = table.Column<string>(nullable: true),
                    Points = table.Column<int>(nullable: false),
                    Stars = table.Column<int>(nullable: false),
                    TopicBoard = table.Column<bool>(nullable: false),
                    WestHand = table.Column<string>(nullable: true),
                    WestPlayerId = table.Column<int>(nullable: false),
                    WestPlayerName = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The key keeps the name PK_Board even though the table is now BoardTable.
                    table.PrimaryKey("PK_Board", x => x.Id);
                });

            // The rows stored in Board move into BoardTable before Board goes, so deals saved
            // before this step survive the upgrade. Which seat is the player's is not known here,
            // so a board counts as observed when both seats have opened it.
            migrationBuilder.Sql(
                "INSERT INTO \"BoardTable\" (\"Id\", \"ActualCalls\", \"BoardId\", \"BoardNumber\", \"Dealer\", \"EastHand\", \"EastPlayerId\", \"EastPlayerName\", \"HasMessages\", \"HasUnreadMessage\", \"IsHidden\", \"IsObserved\", \"LastModified\", \"Notes\", \"PointScoredContract\", \"Points\", \"Stars\", \"TopicBoard\", \"WestHand\", \"WestPlayerId\", \"WestPlayerName\") "
              + "SELECT \"Id\", \"ActualCalls\", \"BoardId\", \"BoardNumber\", \"Dealer\", \"EastHand\", \"EastPlayerId\", \"EastPlayerName\", \"HasMessages\", \"HasUnreadMessage\", \"IsHidden\", \"EastObservingStatus\" = 1 AND \"WestObservingStatus\" = 1, \"LastModified\", \"Notes\", \"PointScoredContract\", \"Points\", \"Stars\", \"TopicBoard\", \"WestHand\", \"WestPlayerId\", \"WestPlayerName\" FROM \"Board\";");

            migrationBuilder.DropTable(
                name: "Board");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
