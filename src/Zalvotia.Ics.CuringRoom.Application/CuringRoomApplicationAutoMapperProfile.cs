/*
 * Declares the AutoMapper maps between curing-room entities and their output DTOs and event
 * objects, plus maps from create/update input DTOs back onto entities. Records, current readings,
 * clients, alert settings and alert records each get their own maps.
 */
using AutoMapper;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Alerts.Dtos;
using Zalvotia.Ics.CuringRoom.Clients;
using Zalvotia.Ics.CuringRoom.Clients.Dtos;
using Zalvotia.Ics.CuringRoom.Records;
using Zalvotia.Ics.CuringRoom.Records.Dtos;
using Zalvotia.Ics.CuringRoom.Records.Etos;

namespace Zalvotia.Ics.CuringRoom;

public class CuringRoomApplicationAutoMapperProfile : Profile
{
    public CuringRoomApplicationAutoMapperProfile()
    {
        // ClientName is ignored, so the mapper leaves it unset and the caller has to fill it.
        CreateMap<CuringRoomRecord, CuringRoomRecordDto>()
            .ForMember(dest => dest.ClientName, options => { options.Ignore(); });
        CreateMap<CuringRoomRecord, CuringRoomRecordEto>()
            .ForMember(x => x.TenantId, options => { options.Ignore(); })
            .ForMember(x => x.ClientName, options => { options.Ignore(); });

        // MemberList.Source makes validation require that every input member is mapped, not every
        // entity member.
        CreateMap<CreateUpdateCuringRoomRecordDto, CuringRoomRecord>(MemberList.Source);
        CreateMap<CuringRoomCurrent, CuringRoomCurrentDto>();
        CreateMap<CreateUpdateCuringRoomCurrentDto, CuringRoomCurrent>(MemberList.Source)
            .ForMember(dest => dest.Id, options =>
            {
                // The Id is built from the destination's DeviceNo and NodeNo as they stand when
                // this member is mapped, so device "D1" and node "3" give "D1_3".
                options.MapFrom((src, dest) => dest.DeviceNo + "_" + dest.NodeNo);
            });
        // The same current-reading input also maps directly into a record entity.
        CreateMap<CreateUpdateCuringRoomCurrentDto, CuringRoomRecord>(MemberList.Source);

        CreateMap<CuringRoomClient, CuringRoomClientDto>();
        CreateMap<CreateUpdateCuringRoomClientDto, CuringRoomClient>(MemberList.Source);

        CreateMap<CuringRoomAlertSetting, CuringRoomAlertSettingDto>();
        CreateMap<CreateUpdateCuringRoomAlertSettingDto, CuringRoomAlertSetting>(MemberList.Source);
        CreateMap<CuringRoomAlertRecord, CuringRoomAlertRecordDto>();
        CreateMap<CreateUpdateCuringRoomAlertRecordDto, CuringRoomAlertRecord>(MemberList.Source);
    }
}
