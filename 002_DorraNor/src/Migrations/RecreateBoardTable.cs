using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace DorraNor.Migrations
{
    public partial class RecreateBoardTable : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every row stored in Board is discarded here and nothing copies it into BoardTable,
            // so deals saved before this step do not survive the upgrade.
            migrationBuilder.DropTable(
                name: "Board");

            // Columns must stay in step with the BuildTargetModel snapshot; string columns accept
            // null, while the int, bool and DateTimeOffset columns always need a value.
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
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
