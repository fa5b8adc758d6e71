/*
 * EF Core context with one DbSet per entity of the module. No model configuration is given, so EF
 * Core's conventions choose the keys and columns, and tables take the DbSet property names, as
 * EnsureCreated builds them.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Clients;
using Zalvotia.Ics.CuringRoom.Records;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore;

public class CuringRoomDbContext(DbContextOptions<CuringRoomDbContext> options) : DbContext(options)
{
    public DbSet<CuringRoomRecord> CuringRoomRecords { get; set; }
    public DbSet<CuringRoomCurrent> CuringRoomCurrents { get; set; }
    public DbSet<CuringRoomClient> CuringRoomClients { get; set; }
    public DbSet<CuringRoomAlertSetting> CuringRoomAlertSettings { get; set; }
    public DbSet<CuringRoomAlertRecord> CuringRoomAlertRecords { get; set; }
}
