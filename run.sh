#!/usr/bin/env bash
# ./run.sh test   builds, starts the stand-ins on 127.0.0.1 and runs all tests under Mono
# ./run.sh start  builds, starts the SQL Server stand-in and the web application on http://127.0.0.1:8080/
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$(mktemp -d /tmp/zadmin-run.XXXX)
trap 'kill $(jobs -p) 2>/dev/null || true' EXIT

build() {
    dotnet build src/ZAdmin.csproj -c Release -nologo -v q
    dotnet build stubs/SqlServer/SqlServer.csproj -c Release -nologo -v q
    mkdir -p web/bin && cp src/bin/Release/net48/ZAdmin.dll web/bin/
}

wait_port() {
    for _ in $(seq 100); do (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 0.2; done
    echo "nothing listens on port $1" >&2; return 1
}

sql_server() {  # port, data folder
    dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll "$1" "$2" > "$RUN/sql.log" 2>&1 &
    wait_port "$1"
}

case "${1:-}" in
test)
    build
    dotnet build tests/ZAdmin.Tests/ZAdmin.Tests.csproj -c Release -nologo -v q
    sql_server 14330 "$RUN/sql"
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$RUN/mail" > "$RUN/smtp.log" 2>&1 &
    wait_port 25
    RUNNER=$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
    ZADMIN_TEST_SQL="Data Source=127.0.0.1,14330;User ID=sa;Password=test" ZADMIN_TEST_MAIL="$RUN/mail" \
        mono "$RUNNER" tests/ZAdmin.Tests/bin/Release/net48/ZAdmin.Tests.dll -parallel none -noshadow | tee "$RUN/tests.log"
    # the plain closing line: N passed, N failed
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' "$RUN/tests.log" | tail -1 |
        awk '{ print "tests: " ($1 - $3) " passed, " ($2 + $3) " failed"; exit ($2 + $3 > 0) }'
    ;;
start)
    build
    sql_server 1433 "${ZADMIN_SQL_DATA:-/tmp/zadmin-sql}"
    fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
    cat > "$RUN/nginx.conf" <<CONF
error_log $RUN/nginx.log;
pid $RUN/nginx.pid;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/web;
        index Default.aspx;
        location / {
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
    nginx -p "$RUN" -c "$RUN/nginx.conf" -g 'daemon off;' &
    wait_port 8080
    echo "Z-Admin: http://127.0.0.1:8080/Default.aspx (connection string to install with: Data Source=127.0.0.1,1433;Initial Catalog=zadmin;User ID=sa;Password=zadmin)"
    wait
    ;;
*)
    echo "usage: ./run.sh test|start" >&2; exit 2 ;;
esac
