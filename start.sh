#!/bin/bash
# Starts the meeting room booking site: builds it when needed, makes DB/Meeting.mdb from DB/Meeting.sql
# when missing, and serves the site with fastcgi-mono-server4 behind nginx on 127.0.0.1.
# Settings: PORT (default 8080), FASTCGI_PORT (default PORT + 1), SITE (default the MeetingRoom folder here).
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
SITE=$(realpath "${SITE:-MeetingRoom}")
if [ "$SITE" = "$(realpath MeetingRoom)" ] && { [ ! -f MeetingRoom/bin/MeetingRoom.dll ] ||
    [ -n "$(find MeetingRoom stubs -name '*.cs*' -newer MeetingRoom/bin/MeetingRoom.dll)" ]; }; then
  dotnet build MeetingRoom/MeetingRoom.csproj -nologo -v q
fi
[ -f "$SITE/DB/Meeting.mdb" ] || sqlite3 "$SITE/DB/Meeting.mdb" < "$SITE/DB/Meeting.sql"

RUN=$(mktemp -d)
mkdir -m 777 "$RUN/tmp"
chmod 755 "$RUN"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    include /etc/nginx/mime.types;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
trap 'kill $! 2>/dev/null; rm -rf "$RUN"' EXIT
echo "Meeting room booking: http://127.0.0.1:$PORT/Default.aspx"
nginx -p "$RUN" -e "$RUN/error.log" -c "$RUN/nginx.conf"
