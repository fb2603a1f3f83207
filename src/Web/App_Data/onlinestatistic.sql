-- The online-statistics SQLite database of the streaming-media application (stubs/GM, SQLiteHelper):
-- one row per program and sampling time (every 30 seconds) with the number of users watching it.
-- content_type 1 = live channel, 3 = video on demand; cpid, content_id = opid, id of the program.
create table online_statistic (
    content_type int,
    cpid varchar(32),
    content_id int,
    online_count int,
    create_time datetime
);
