/*
 * Records the EF Core model for Bid72Context as of the latest migration: one Board entity mapped
 * to BoardTable and keyed by Id. EF Core compares the current model with this snapshot to work out
 * the next migration, so it must match the model as that migration left it.
 */
using Microsoft.EntityFrameworkCore;
#pragma warning disable 1591

namespace DorraNor.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::DorraNor.DAL.Bid72Context))]
    class Bid72ContextModelSnapshot : global::Microsoft.EntityFrameworkCore.Infrastructure.ModelSnapshot
    {
        protected override void BuildModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028");

            modelBuilder.Entity("DorraNor.DAL.Entities.Board", b =>
                {
                    // ValueGeneratedOnAdd makes Id a value the store generates on insert, while
                    // BoardId is a separate plain column.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActualCalls");

                    b.Property<int>("BoardId");

                    b.Property<int>("BoardNumber");

                    b.Property<int>("Dealer");

                    b.Property<string>("EastHand");

                    b.Property<int>("EastPlayerId");

                    b.Property<string>("EastPlayerName");

                    b.Property<bool>("HasMessages");

                    b.Property<bool>("HasUnreadMessage");

                    b.Property<bool>("IsHidden");

                    b.Property<bool>("IsObserved");

                    // By EF convention, int and bool properties become required columns and
                    // strings nullable ones; LastModified is the only nullable value type.
                    b.Property<global::System.DateTime?>("LastModified");

                    b.Property<string>("Notes");

                    b.Property<string>("PointScoredContract");

                    b.Property<int>("Points");

                    b.Property<int>("Stars");

                    b.Property<bool>("TopicBoard");

                    b.Property<string>("WestHand");

                    b.Property<int>("WestPlayerId");

                    b.Property<string>("WestPlayerName");

                    b.HasKey("Id");

                    // BoardTable overrides the default table name that EF Core would otherwise
                    // derive.
                    b.ToTable("BoardTable");
                });
#pragma warning restore 612, 618
        }
    }
}
#pragma warning restore 1591
