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
    cp "$n/jquery/dist/jquery.js" "$s/jquery-$(node -p "require('$n/jquery/package.json').version").js"
    cp "$n/jquery-ui-dist/jquery-ui.js" "$s/jquery-ui-$(node -p "require('$n/jquery-ui-dist/package.json').version").js"
    cp "$n/jquery-validation/dist/jquery.validate.js" "$n/jquery-validation-unobtrusive/dist/jquery.validate.unobtrusive.js" \
       "$n/jquery-ajax-unobtrusive/dist/jquery.unobtrusive-ajax.js" "$s/"
    cp "$n/jquery-tokeninput/src/jquery.tokeninput.js" "$s/Custom/jquery-tokeninput-master/src/"
    cp "$n/jquery-tokeninput/styles/token-input.css" "$s/Custom/jquery-tokeninput-master/styles/"
    cp -r "$n/jquery-colorbox/jquery.colorbox-min.js" "$n/jquery-colorbox/example1/colorbox.css" "$n/jquery-colorbox/example1/images" "$s/Custom/jackmoore-colorbox/"
}

build() {
    install
    lay 002_VaultExplorer/src
    lay 001_UI/src
    dotnet build Applications.slnx -nologo -v q
}

case "${1:-}" in
    test)
        build
        dotnet test Applications.slnx --no-build -nologo
        ;;
    *)
        echo "usage: bash run.sh test|vaultexplorer|tc2" >&2
        exit 2
        ;;
esac
