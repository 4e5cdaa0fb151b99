using DorraNor.DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace DorraNor.Migrations
{
    [DbContext(typeof(Bid72Context))]
    [Migration("20190730111850_BoardCacheRestructure")]
    partial class BoardCacheRestructure
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "2.2.1-servicing-10028");

            modelBuilder.Entity("DorraNor.DAL.Entities.Board", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActualCalls");

                    b.Property<int>("BoardId");

                    b.Property<int>("BoardNumber");

                    b.Property<int>("Dealer");

                    b.Property<string>("EastHand");

                    b.Property<int>("EastObservingStatus");

                    b.Property<int>("EastPlayerId");

                    b.Property<string>("EastPlayerName");

                    b.Property<bool>("HasMessages");

                    b.Property<bool>("HasUnreadMessage");

                    b.Property<bool>("IsHidden");

                    b.Property<DateTime?>("LastModified");

                    b.Property<string>("Notes");

                    b.Property<string>("PointScoredContract");

                    b.Property<int>("Points");

                    b.Property<int>("Stars");

                    b.Property<bool>("TopicBoard");

                    b.Property<string>("WestHand");

                    b.Property<int>("WestObservingStatus");

                    b.Property<int>("WestPlayerId");

                    b.Property<string>("WestPlayerName");

                    b.HasKey("Id");

                    b.ToTable("Board");
                });
#pragma warning restore 612, 618
        }
    }
}
