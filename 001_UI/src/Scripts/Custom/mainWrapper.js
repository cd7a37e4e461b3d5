var mainWrapper = {};
