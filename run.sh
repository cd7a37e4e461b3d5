#!/usr/bin/env bash
# Installs, builds, tests and starts the two applications.
#   bash run.sh test            install what is needed, build everything, run all tests
#   bash run.sh vaultexplorer   start VaultExplorer at http://127.0.0.1:${VE_PORT:-8080}/
#   bash run.sh tc2             start the TC2 UI at http://127.0.0.1:${TC2_PORT:-8081}/
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)

install() {
    local need=()
    for p in mono-complete mono-fastcgi-server4 nginx-light libmono-microsoft-web-infrastructure1.0-cil; do
        dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
    done
    if [ ${#need[@]} -gt 0 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
    fi
    [ -d node_modules ] || npm ci --no-audit --no-fund
}

# Lays the npm front-end libraries where the bundles of a web root name them.
lay() {
    local s="$1/Scripts" n="$root/node_modules"
    mkdir -p "$s/Custom/jquery-tokeninput-master/src" "$s/Custom/jquery-tokeninput-master/styles" "$s/Custom/jackmoore-colorbox"
    cp -u "$n/jquery/dist/jquery.js" "$s/jquery-$(node -p "require('$n/jquery/package.json').version").js"
    cp -u "$n/jquery-validation/dist/jquery.validate.js" "$n/jquery-validation-unobtrusive/dist/jquery.validate.unobtrusive.js" \
       "$n/jquery-ajax-unobtrusive/dist/jquery.unobtrusive-ajax.js" "$s/"
    cp -u "$n/jquery-tokeninput/src/jquery.tokeninput.js" "$s/Custom/jquery-tokeninput-master/src/"
    cp -u "$n/jquery-tokeninput/styles/token-input.css" "$s/Custom/jquery-tokeninput-master/styles/"
    cp -ur "$n/jquery-colorbox/jquery.colorbox-min.js" "$n/jquery-colorbox/example1/colorbox.css" "$n/jquery-colorbox/example1/images" "$s/Custom/jackmoore-colorbox/"
}

build() {
    install
    lay 002_VaultExplorer/src
    lay 001_UI/src
    cp -u node_modules/jquery-ui-dist/jquery-ui.js "001_UI/src/Scripts/jquery-ui-$(node -p "require('./node_modules/jquery-ui-dist/package.json').version").js"
    # The TC2 UI serves VaultExplorer's views and hosts the TC2 service stand-in beside itself.
    mkdir -p 001_UI/src/Views/Explorer 001_UI/src/Views/ExplorerLight
    cp -u 002_VaultExplorer/src/Views/Explorer/*.cshtml 001_UI/src/Views/Explorer/
    cp -u 002_VaultExplorer/src/Views/ExplorerLight/*.cshtml 001_UI/src/Views/ExplorerLight/
    cp -u stubs/TC2WebService.asmx 001_UI/src/
    dotnet build Applications.slnx -nologo -v q
    for app in 002_VaultExplorer 001_UI; do
        mkdir -p "$app/Bin/VaultExplorerPlugins"
        cp -u tests/ExamplePlugin/bin/VaultExplorerPlugins.ExamplePlugin.dll "$app/Bin/VaultExplorerPlugins/"
    done
}

# Serves a web root through fastcgi-mono-server4 behind nginx, both on 127.0.0.1, until Ctrl-C.
start() {
    local web="$root/$1" port="$2"
    [ -n "${NO_BUILD:-}" ] || build
    local tmp fcgi=$((port + 1000))
    tmp=$(mktemp -d)
    # Service URLs for this port; rewritten only when they change, since a change restarts the application.
    cat > "$tmp/Ports.config" <<CONF
<appSettings>
  <add key="VaultServiceUrl" value="http://127.0.0.1:$port/vault/" />
  <add key="IndetityServiceUrl" value="http://127.0.0.1:$port/ids/" />
$([ "$1" != 001_UI/src ] || echo "  <add key=\"TC2ServiceUrl\" value=\"http://127.0.0.1:$port/TC2WebService.asmx\" />")
</appSettings>
CONF
    cmp -s "$tmp/Ports.config" "$web/Ports.config" || cp "$tmp/Ports.config" "$web/Ports.config"
    cat > "$tmp/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $tmp/body;
    fastcgi_temp_path $tmp/fastcgi;
    proxy_temp_path $tmp/proxy;
    uwsgi_temp_path $tmp/uwsgi;
    scgi_temp_path $tmp/scgi;
    server {
        listen 127.0.0.1:$port;
        root $web;
        location /vault/files/ { alias $root/stubs/seed/files/; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi;
        }
    }
}
CONF
    fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$fcgi > "$tmp/fastcgi.log" 2>&1 &
    local pids=$!
    nginx -c "$tmp/nginx.conf" &
    pids="$pids $!"
    trap "kill $pids 2>/dev/null; rm -rf '$tmp'" EXIT
    trap "exit 0" INT TERM
    echo "serving $1 at http://127.0.0.1:$port/"
    wait
}

case "${1:-}" in
    test)
        build
        dotnet test Applications.slnx --no-build -nologo
        ;;
    vaultexplorer)
        start 002_VaultExplorer/src "${VE_PORT:-8080}"
        ;;
    tc2)
        start 001_UI/src "${TC2_PORT:-8081}"
        ;;
    *)
        echo "usage: bash run.sh test|vaultexplorer|tc2" >&2
        exit 2
        ;;
esac
