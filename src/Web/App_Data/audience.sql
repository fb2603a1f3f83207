-- The audience database of the streaming-media application (Oracle there; a SQLite file here, stubs/GM),
-- as the audience, download and peer statistics pages read it. Dates are stored as 'yyyy-MM-dd HH:mm:ss'.
create table live_channel (
    opid varchar(32),
    id int,
    name varchar(100),
    publish_flag int,
    delete_flag int
);
create table vod (
    opid varchar(32),
    id int,
    name varchar(100),
    publish_flag int,
    delete_flag int
);
create table catalog (
    opid varchar(32),
    id int,
    name varchar(100),
    delete_flag int
);
create table catalog_content_mapping (
    opid varchar(32),
    catalog_id int,
    content_id int,
    delete_flag int
);
create table download_info (
    user_ip varchar(15),
    download_date datetime
);
-- read by the database function GetIPAddress(ip): the place of each range of addresses
create table ip_address (
    start_ip varchar(15),
    end_ip varchar(15),
    address varchar(100)
);
-- the servers of the platform; TYPE_ID 14 are the relay servers (RLS)
create table EQUIPMENT (
    NAME varchar(50),
    PROTOCOL varchar(10),
    OUTER_IP varchar(50),
    PORT int,
    URL varchar(200),
    TYPE_ID int
);
-- read only by the relay stand-in (stubs/RelayStandIn): what each relay reports per program
create table relay_statistic (
    relay varchar(50),
    program_key varchar(100),
    bitrate int,
    total_peers int,
    sspears int,
    online int,
    online_max_big_id int,
    reg_segment_count int
);
